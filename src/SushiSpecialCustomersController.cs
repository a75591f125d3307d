/*
 * Brings special guests to the kitchen's special checkout slots. While the day is in its regular
 * phase and has time left, each frame a free special slot gets a guest: a new order from one of the
 * configured order sets, and a guest from the provider walking from a random spawn point to the
 * slot, to leave for a random final destination. Day-phase changes go on to the guests, and a guest
 * is disposed of when its behaviour completes. Save writes parallel arrays with one entry per guest,
 * its slot by index; Load checks them, clears the current guests and rebuilds each one at its slot.
 */
using System;
using System.Linq;
using LanleTix;
using UnityEngine;

namespace Sushi
{
    public class SushiSpecialCustomersController
        : SushiCustomersController<(SpecialCustomerBehaviour behaviour, SpecialCustomerBehaviourData data)>
    {
        /// <summary>
        /// Parallel arrays, where index i of each array describes the same guest.
        /// </summary>
        [Serializable]
        private class SaveData : ISushiCustomersControllerSaveData
        {
            public float[] speeds;
            public string[] prefabIds;
            public Vector3[] positions;
            public Quaternion[] rotations;
            public int[] slotIndices;
            public SpecialCustomerBehaviourData[] behavioursData;
        }

        private static SushiCheckoutStand CheckoutStand => Game.KitchenServices.ObjectContainer.GetObject<SushiCheckoutStand>();

        private void Update()
        {
            var timeService = Game.CurrentSushiGameService.SushiTime;
            if (customersConfig == null || !timeService.Initialized || timeService.CurrentPhase != SushiDayPhase.Regular
                || timeService.CurrentDayPhaseReachedTimeLimit())
            {
                return;
            }

            var freeSlot = CheckoutStand.SpecialCheckoutSlots.RandomElement(x => !x.IsOccupied);
            if (freeSlot != null)
            {
                SpawnCustomer(freeSlot);
            }
        }

        private void SpawnCustomer(SushiCheckoutSlot slot)
        {
            var (spawnPoint, finalDestination) = customersProvider.GetRandomMovementSetup();
            var orderSet = customersConfig.OrderSets.RandomElement(x => true);
            var data = new SpecialCustomerBehaviourData
            {
                currentState = SpecialCustomerBehaviourData.State.ApproachingCheckout,
                targetCheckoutSlot = slot,
                finalDestination = finalDestination,
                watchdogTimer = customersConfig.WatchdogTimer,
                reactToOrderTimer = customersConfig.ReactToOrderTime,
                assignedOrderUniqueId = Game.CurrentSushiGameService.Orders.CreateOrder(orderSet, customersConfig.OrderDuration),
            };
            AddCustomer(customersProvider.GetRandomCustomer(), spawnPoint, Quaternion.identity, customersConfig.SpecialCustomerMovementSpeed, data);
        }

        /// <summary>
        /// The guest is disposed of when its behaviour completes.
        /// </summary>
        private void AddCustomer(SushiCustomer customer, Vector3 position, Quaternion rotation, float speed, SpecialCustomerBehaviourData data)
        {
            var behaviour = new SpecialCustomerBehaviour(data, () => DisposeCustomer(customer));
            customer.Init(position, rotation, transform, speed, behaviour, DisposeCustomer);
            spawnedCustomersData.Add(customer, (behaviour, data));
        }

        protected override void OnCurrentDayPhaseChanged(SushiDayPhase previousPhase, SushiDayPhase currentPhase)
        {
            base.OnCurrentDayPhaseChanged(previousPhase, currentPhase);
            foreach (var (behaviour, _) in spawnedCustomersData.Values.ToList())
            {
                behaviour.OnCurrentDayPhaseChanged(currentPhase);
            }
        }

        public override ISushiCustomersControllerSaveData Save()
        {
            var customers = spawnedCustomersData.Keys.ToArray();
            var slots = CheckoutStand.SpecialCheckoutSlots.ToList();
            return new SaveData
            {
                speeds = customers.Select(x => x.MovementSpeed).ToArray(),
                prefabIds = customers.Select(x => x.PrefabId).ToArray(),
                positions = customers.Select(x => x.transform.position).ToArray(),
                rotations = customers.Select(x => x.transform.rotation).ToArray(),
                slotIndices = customers.Select(x => slots.IndexOf(spawnedCustomersData[x].data.targetCheckoutSlot)).ToArray(),
                behavioursData = customers.Select(x => spawnedCustomersData[x].data).ToArray(),
            };
        }

        /// <summary>
        /// A null save, a save of another type, a null array or arrays of different lengths leave
        /// the current guests as they are. A saved guest whose slot is missing or already taken is
        /// skipped; the others still load.
        /// </summary>
        public override void Load(ISushiCustomersControllerSaveData data)
        {
            var save = data as SaveData;
            var lengths = new Array[] { save?.speeds, save?.prefabIds, save?.positions, save?.rotations, save?.slotIndices, save?.behavioursData }
                .Select(x => x?.Length ?? -1).Distinct().ToList();
            if (lengths.Count != 1 || lengths[0] < 0)
            {
                Debug.LogError("Error occurred during load of SushiSpecialCustomersController. The save is null, of another type, "
                               + "or its collections are null or of different sizes! Will not load NPCs.");
                return;
            }

            CleanupExistingCustomers();
            for (int i = 0; i < save.positions.Length; i++)
            {
                var slot = CheckoutStand.SpecialCheckoutSlots.ElementAtOrDefault(save.slotIndices[i]);
                if (slot == null || slot.IsOccupied)
                {
                    continue;
                }

                save.behavioursData[i].targetCheckoutSlot = slot;
                AddCustomer(GetCustomer(save.prefabIds[i], customersProvider), save.positions[i], save.rotations[i], save.speeds[i],
                    save.behavioursData[i]);
            }
        }
    }
}
