/*
 * Base for the controllers that own a group of customers. Init hooks the day-end and day-phase
 * events and keeps the configuration and customer provider for subclasses, and Deinit unhooks
 * them. The generic layer maps each spawned customer to its per-customer record and disposes of
 * all of them when the day ends, so subclasses only spawn, save and load.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace Sushi
{
	public abstract class SushiCustomersController : MonoBehaviour
	{
		[SerializeField] private int uniqueId;
		public                   int UniqueId { get { return uniqueId; } }
		
		protected Configuration.SushiCustomersConfiguration customersConfig;
		protected SushiCustomersProvider                     customersProvider;

		public abstract ISushiCustomersControllerSaveData Save();

		public abstract void Load(
			ISushiCustomersControllerSaveData data);

		public virtual void Init(Configuration.SushiCustomersConfiguration config, SushiCustomersProvider sushiCustomersProvider)
		{
			Game.CurrentSushiGameService.DayFlow.DayEnded          += OnDayEnded;
			Game.CurrentSushiGameService.SushiTime.CurrentPhaseChanged += OnCurrentDayPhaseChanged;

			customersConfig = config;
			customersProvider = sushiCustomersProvider;
		}

		public virtual void Deinit()
		{
			Game.CurrentSushiGameService.DayFlow.DayEnded          -= OnDayEnded;
			Game.CurrentSushiGameService.SushiTime.CurrentPhaseChanged -= OnCurrentDayPhaseChanged;

			customersConfig = null;
		}

		protected virtual void OnDayEnded() { }

		protected virtual void OnCurrentDayPhaseChanged(SushiDayPhase previous, SushiDayPhase current) { }

		/// <summary>
		/// If the provider throws InvalidOperationException for the prefab id, a random customer is
		/// returned instead, so an unknown saved id still yields a guest.
		/// </summary>
		protected SushiCustomer GetCustomer(string prefabId, SushiCustomersProvider customersProvider)
		{
			try
			{
				return customersProvider.GetCustomer(prefabId);
			} catch (InvalidOperationException e)
			{
				Debug.LogError($"The following exception occured when trying to get customer with id={prefabId} and was handled by providing a random customer:\n{e.Message}");
				return customersProvider.GetRandomCustomer();
			}
		}
	}

	public abstract class SushiCustomersController<T> : SushiCustomersController
	{
		protected readonly Dictionary<SushiCustomer, T> spawnedCustomersData = new Dictionary<SushiCustomer, T>();

		protected override void OnDayEnded()
		{
			base.OnDayEnded();
			CleanupExistingCustomers();
		}

		/// <summary>
		/// Loops over a copy of the keys because DisposeCustomer removes entries from the
		/// dictionary during the loop.
		/// </summary>
		protected void CleanupExistingCustomers()
		{
			foreach (var customer in spawnedCustomersData.Keys.ToList())
			{
				DisposeCustomer(customer);
			}

			spawnedCustomersData.Clear();
		}

		/// <summary>
		/// The record is dropped first, then the customer is deinitialised and handed back to the
		/// provider.
		/// </summary>
		protected void DisposeCustomer(SushiCustomer customer)
		{
			spawnedCustomersData.Remove(customer);
			customer.Deinit();
			customersProvider.DisposeOfCustomer(customer);
		}
	}
}
