/*
 * Spawns passers-by over time and keeps a record for each one until it is disposed. A coroutine
 * waits until the time service is ready, the day is in its regular phase and the phase has not
 * reached its time limit. It then sleeps a random interval, spawns one customer on a free
 * points-of-interest chain and restarts itself. Reaching the final destination or completing the
 * behaviour disposes the customer. Save writes parallel arrays with one entry per customer, and
 * Load checks them, clears current customers and rebuilds each one on its saved chain.
 */
using System.Collections.Generic;
using System.Linq;
using Sushi.Configuration;
using UnityEngine;
using LanleTix;

namespace Sushi
{
	public class SushiEnvironmentCustomerController : SushiCustomersController<SushiEnvironmentCustomerController.CustomerRecord>
	{
		/// <summary>
		/// Keeps the behaviour together with the data object that Save writes out.
		/// </summary>
		public class CustomerRecord
		{
			public readonly EnvironmentCustomerBehaviour      behaviour;
			public readonly EnvironmentCustomerBehaviourData  data;

			public CustomerRecord(EnvironmentCustomerBehaviour behaviour, EnvironmentCustomerBehaviourData data)
			{
				this.behaviour = behaviour;
				this.data = data;
			}
		}

		/// <summary>
		/// Parallel arrays, where index i of each array describes the same customer.
		/// </summary>
		[System.Serializable]
		private class SaveData : ISushiCustomersControllerSaveData
		{
			public float[]                          speeds;
			public string[]                         prefabIds;
			public Vector3[]                        positions;
			public Quaternion[]                     rotations;
			public EnvironmentCustomerBehaviourData[] behavioursData;
		}

		/// <summary>
		/// Handle of the current spawn run; each run replaces it with the next run's handle, so
		/// Deinit stops whichever run is current.
		/// </summary>
		private Coroutine activeSpawnCoroutine;

		public override void Init(SushiCustomersConfiguration config, SushiCustomersProvider sushiCustomersProvider)
		{
			base.Init(config, sushiCustomersProvider);
			activeSpawnCoroutine = Game.Coroutines.StartCoroutine(CustomerSpawningRoutine());
		}

		public override void Deinit()
		{
			base.Deinit();
			Game.Coroutines.StopAndClearCoroutine(ref activeSpawnCoroutine);
		}

		private System.Collections.IEnumerator CustomerSpawningRoutine()
		{
			var timeService = Game.CurrentSushiGameService.SushiTime;
			yield return new WaitUntil(() => timeService.Initialized &&
			                                 timeService.CurrentPhase == SushiDayPhase.Regular &&
			                                 !timeService.CurrentDayPhaseReachedTimeLimit());
			yield return new WaitForSeconds(customersConfig.GetRandomEnvironmentCustomerSpawnInterval());

			SpawnCustomer();

			// Starts a fresh run instead of looping, so all spawn conditions are checked again
			// before every spawn.
			activeSpawnCoroutine = Game.Coroutines.StartCoroutine(CustomerSpawningRoutine());
		}

		private void SpawnCustomer()
		{
			var (spawnPoint, finalDestination) = customersProvider.GetRandomMovementSetup();

			var randomChain = customersProvider.PointsOfInterestsChains.RandomElement((x) => !x.IsOccupied);

			// couldn't find any free path -> do not spawn a customer
			if (randomChain == null)
			{
				return;
			}


			// A new customer starts at the first point of its chain.
			var newBehaviourData = new EnvironmentCustomerBehaviourData()
			                       {
				                       state             = EnvironmentCustomerBehaviourData.State.JustSpawned, finalDestination = finalDestination,
				                       pointOfInterests  = randomChain.Type, chainProgressIndex = 0,
			                       };

			// Claiming the chain keeps two passers-by from sharing it.
			randomChain.IsOccupied = true;

			var newBehaviour    = new EnvironmentCustomerBehaviour(newBehaviourData, OnBehaviourCompleted, randomChain);
			var movementSpeed   = customersConfig.GetRandomEnvironmentCustomerMovementSpeed();
			var customer        = customersProvider.GetRandomCustomer();
			customer.Init(spawnPoint, Quaternion.identity, transform, movementSpeed, newBehaviour, OnCustomerReachedFinalDestination);

			spawnedCustomersData.Add(customer, new CustomerRecord(newBehaviour, newBehaviourData));
		}

		/// <summary>
		/// Completion leads to the same disposal as reaching the final destination.
		/// </summary>
		private void OnBehaviourCompleted(EnvironmentCustomerBehaviour behaviour)
		{
			OnCustomerReachedFinalDestination(behaviour.Owner);
		}

		/// <summary>
		/// Keys and Values of one unchanged dictionary enumerate in the same order, so index i in
		/// every array refers to the same customer.
		/// </summary>
		public override ISushiCustomersControllerSaveData Save()
		{
			Vector3[]    positions = spawnedCustomersData.Keys.Select((x) => x.transform.position).ToArray();
			Quaternion[] rotations = spawnedCustomersData.Keys.Select((x) => x.transform.rotation).ToArray();
			var saveData = new SaveData()
			               {
				               prefabIds      = spawnedCustomersData.Keys.Select((x) => x.PrefabId).ToArray(),
				               positions      = positions,
				               rotations      = rotations,
				               behavioursData = spawnedCustomersData.Values.Select(x => x.data).ToArray(),
				               speeds         = spawnedCustomersData.Keys.Select(x=>x.MovementSpeed).ToArray()
			               };
			return saveData;
		}

		/// <summary>
		/// A null save, a save of the wrong type or a save that fails a check leaves the current
		/// customers untouched; only a save that passes is loaded.
		/// </summary>
		public override void Load(ISushiCustomersControllerSaveData data)
		{
			if (data == null || !IsSaveDataTypeValid(data))
				return;
			var saveData = (SaveData)data;
			if (IsSaveInvalid(saveData))
				return;

			CleanupExistingCustomers();

			// The count comes from positions, whose length the size check has matched against
			// prefab ids, rotations and behaviour data.
			var lengthOfCollections = saveData.positions.Length;
			
			for (int i = 0; i < lengthOfCollections; i++)
			{
				LoadNpc(saveData, i);
			}
		}

		private void LoadNpc(SaveData saveData, int npcIndex)
		{
			var prefabId = saveData.prefabIds[npcIndex];
			var position = saveData.positions[npcIndex];
			var rotation = saveData.rotations[npcIndex];
			var speed = saveData.speeds[npcIndex];
			var behaviourData = saveData.behavioursData[npcIndex];

			// A saved customer whose chain type is missing or already taken is skipped, so a chain
			// never gets two customers; the other customers still load.
			if (!TrySetCorrectPoi(behaviourData, out var poiChain))
			{
				return;
			}

			var newBehaviour = new EnvironmentCustomerBehaviour(behaviourData, OnBehaviourCompleted, poiChain);

			var customer = GetCustomer(prefabId, customersProvider);
			customer.Init(position, rotation, transform, speed, newBehaviour, OnCustomerReachedFinalDestination);
			spawnedCustomersData.Add(customer, new CustomerRecord(newBehaviour, behaviourData));
		}

		/// <summary>
		/// Finds the first chain of the saved type and claims it by marking it occupied.
		/// </summary>
		private bool TrySetCorrectPoi(EnvironmentCustomerBehaviourData behaviourData,
		                              out SushiCustomersProvider.PointsOfInterestsChain matchingPoiData)
		{
			matchingPoiData = customersProvider.PointsOfInterestsChains.FirstOrDefault(x => x.Type == behaviourData.pointOfInterests);
			
			if (matchingPoiData == null)
			{
				return false;
			}

			if (matchingPoiData.IsOccupied)
			{
				return false;
			}

			matchingPoiData.IsOccupied = true;
			return true;

		}

		private void OnCustomerReachedFinalDestination(SushiCustomer customer) { DisposeCustomer(customer); }

		/// <summary>
		/// Returns true when a check fails, which makes Load stop; false means the save may be
		/// loaded.
		/// </summary>
		private static bool IsSaveInvalid(SaveData data)
		{
			
			if (!CheckCollectionsNonNull(data))
				return true;
			if (!CheckCollectionSizes(data))
				return true;
			return false;
		}

		/// <summary>
		/// Passes the new phase on to every live behaviour.
		/// </summary>
		protected override void OnCurrentDayPhaseChanged(SushiDayPhase previousPhase, SushiDayPhase currentPhase)
		{
			base.OnCurrentDayPhaseChanged(previousPhase, currentPhase);
			foreach (var pair in spawnedCustomersData)
			{
				var (_, record) = pair;
				record.behaviour.OnCurrentDayPhaseChanged(currentPhase);
			}
		}

		private static bool IsSaveDataTypeValid(ISushiCustomersControllerSaveData data)
		{
			if (data is SaveData)
			{
				return true;
			}

			Debug.LogError("Tried to load SushiSpecialCustomersController with data of type " + data.GetType().FullName
			               + ". This is not allowed and no loading will occur.");
			return false;
		}

		private static bool CheckCollectionsNonNull(SaveData saveData)
		{
			bool valid = saveData.behavioursData != null &&
			             saveData.prefabIds      != null &&
			             saveData.positions      != null &&
			             saveData.rotations      != null;
			if (!valid)
			{
				Debug.LogError(
					       "Error occurred during load of SushiSpecialCustomersController. Some Save collections are null! Will not load NPCs.");
			}

			return valid;
		}

		/// <summary>
		/// The four checked arrays must have equal lengths. For example, lengths 3, 3, 2 and 3 give
		/// min 2 and max 3, so loading is refused.
		/// </summary>
		private static bool CheckCollectionSizes(SaveData saveData)
		{
			int minCollectionSize = Mathf.Min(
				saveData.prefabIds.Length,
				saveData.positions.Length,
				saveData.rotations.Length,
				saveData.behavioursData.Length);

			int maxCollectionSize = Mathf.Max(
				saveData.prefabIds.Length,
				saveData.positions.Length,
				saveData.rotations.Length,
				saveData.behavioursData.Length);

			if (minCollectionSize != maxCollectionSize)
			{
				Debug.LogError($"Error occurred during load of SushiSpecialCustomersController. " +
				               $"Save collections are of different size (min={minCollectionSize}, max={maxCollectionSize})! Will not load NPCs.");
				return false;
			}

			return true;
		}
	}
}
