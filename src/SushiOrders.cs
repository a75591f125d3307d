/*
 * Special customers' orders. An order is created for a set of dishes, becomes Pending when its
 * guest arrives, and is accepted (Active), declined or, while the day's time limit is on, expires
 * once it has been active for its duration. Serving it marks it Served. The customers' part of the
 * save keeps the orders, so that a loaded guest finds its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sushi
{
    public enum SushiOrderState
    {
        Created,
        Pending,
        Active,
        Served,
        Declined,
        Expired,
    }

    /// <summary>
    /// A set of dishes a special guest can order: its name loc id, icon and recipes.
    /// </summary>
    [Serializable]
    public class SushiOrderSet
    {
        [SerializeField] private string localizationId;
        [SerializeField] private Sprite smallIcon;
        [SerializeField] private List<int> recipeIds = new List<int>();

        public string LocalizationId => localizationId;
        public Sprite SmallIcon => smallIcon;
        public IReadOnlyList<int> RecipeIds => recipeIds;
    }

    [Serializable]
    public class OrderSave
    {
        public int uniqueId;
        public int setIndex;
        public float duration;
        public SushiOrderState state;
        public float activeTime;
    }

    public class SushiOrderData
    {
        public SushiOrderData(int uniqueId, SushiOrderSet set, float duration)
        {
            UniqueId = uniqueId;
            Set = set;
            Duration = duration;
        }

        public int UniqueId { get; }
        public SushiOrderSet Set { get; }
        public float Duration { get; }
        public SushiOrderState State { get; set; }
        /// <summary>
        /// Seconds since the order was accepted.
        /// </summary>
        public float ActiveTime { get; set; }
    }

    public class SushiOrders
    {
        private readonly Dictionary<int, SushiOrderData> orders = new Dictionary<int, SushiOrderData>();
        private int nextId = 1;

        public event Action<int> OrderExpired;
        public event Action<int> OrderDeclined;

        public int CreateOrder(SushiOrderSet set, float duration)
        {
            var order = new SushiOrderData(nextId++, set, duration);
            orders.Add(order.UniqueId, order);
            return order.UniqueId;
        }

        public bool TryGetOrderData(int id, out SushiOrderData data) => orders.TryGetValue(id, out data);

        public bool TryGetOrderState(int id, out SushiOrderState state)
        {
            state = orders.TryGetValue(id, out var order) ? order.State : default;
            return order != null;
        }

        public bool TryGetOrderDuration(int id, out float duration)
        {
            duration = orders.TryGetValue(id, out var order) ? order.ActiveTime : 0f;
            return order != null;
        }

        public void RemoveOrder(int id) => orders.Remove(id);

        /// <summary>
        /// The orders as the save keeps them, their sets by index in the customers configuration.
        /// </summary>
        public List<OrderSave> Save()
        {
            var sets = Game.Configurations.Sushi.Customers.OrderSets;
            return orders.Values.Select(x => new OrderSave
            {
                uniqueId = x.UniqueId, setIndex = sets.ToList().IndexOf(x.Set), duration = x.Duration, state = x.State, activeTime = x.ActiveTime,
            }).ToList();
        }

        public void Load(List<OrderSave> saves)
        {
            var sets = Game.Configurations.Sushi.Customers.OrderSets;
            orders.Clear();
            foreach (var save in saves)
            {
                orders[save.uniqueId] = new SushiOrderData(save.uniqueId, sets[save.setIndex], save.duration) { State = save.state, ActiveTime = save.activeTime };
                nextId = Math.Max(nextId, save.uniqueId + 1);
            }
        }

        public void SetState(int id, SushiOrderState state)
        {
            if (!orders.TryGetValue(id, out var order))
            {
                return;
            }

            order.State = state;
            if (state == SushiOrderState.Declined)
            {
                OrderDeclined?.Invoke(id);
            }
            else if (state == SushiOrderState.Expired)
            {
                OrderExpired?.Invoke(id);
            }
        }

        public void Update(float deltaTime)
        {
            foreach (var order in new List<SushiOrderData>(orders.Values))
            {
                if (order.State != SushiOrderState.Active)
                {
                    continue;
                }

                order.ActiveTime += deltaTime;
                if (Game.CurrentSushiGameService.SushiTime.TimeLimitEnabled && order.ActiveTime >= order.Duration)
                {
                    SetState(order.UniqueId, SushiOrderState.Expired);
                }
            }
        }
    }
}
