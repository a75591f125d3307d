/*
 * The saved progress of a special guest: its state, the checkout slot it goes to, where it leaves
 * to, its timers, its order and the result of serving it. The order's state changes go through
 * the Orders service.
 */
using System;
using UnityEngine;

namespace Sushi
{
    [Serializable]
    public class SpecialCustomerBehaviourData
    {
        public enum State
        {
            Invalid,
            ApproachingCheckout,
            WaitingForOrderAcceptance,
            WaitingForOrder,
            ReactingToOrder,
            Leaving,
            HeadingToFinalDestination,
            Done,
        }

        public State currentState;
        [NonSerialized] public SushiCheckoutSlot targetCheckoutSlot;
        public Vector3 finalDestination;
        public float watchdogTimer;
        public float reactToOrderTimer;
        public int assignedOrderUniqueId;
        [NonSerialized] public OrderDishServeResult dishServeResult;

        private static SushiOrders Orders => Game.CurrentSushiGameService.Orders;

        public void SetOrderPending() => Orders.SetState(assignedOrderUniqueId, SushiOrderState.Pending);

        public void AcceptOrder() => Orders.SetState(assignedOrderUniqueId, SushiOrderState.Active);

        public void DeclineOrder() => Orders.SetState(assignedOrderUniqueId, SushiOrderState.Declined);

        public SushiOrderState GetOrderState()
        {
            Orders.TryGetOrderState(assignedOrderUniqueId, out var state);
            return state;
        }
    }
}
