/*
 * Special guests in the example's kitchen: one comes to each free special slot during the regular
 * phase, is accepted or declined there, is served, reacts and leaves; the cleanup phase sends the
 * waiting ones away, an accepted order expires, a guest loaded while leaving goes, and a behaviour
 * completes only once.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Sushi.Example;
using UnityEngine;
using Xunit;
using State = Sushi.SpecialCustomerBehaviourData.State;

namespace Sushi.Tests
{
    public class SpecialCustomerTests : KitchenTest
    {
        [Fact]
        public void AnAcceptedGuestIsServedReactsLeavesAndCompletesOnce()
        {
            Kitchen kitchen = StartKitchen();
            // Clicking the clock moves the day from preparation to the regular phase, and one step
            // brings a guest to special slot 0.
            kitchen.Click(kitchen.Clock);
            kitchen.Step();
            var slot = kitchen.CheckoutStand.SpecialCheckoutSlots[0];
            SushiCustomer customer = slot.Occupant;
            // The behaviour is read from the customer's private field. StateChanged is attached
            // only now, so the list starts at the guest's next state.
            var guest = Behaviour(customer);
            var states = new List<State>();
            guest.StateChanged += states.Add;
            int clicked = 0;
            Action onClicked = () => clicked++;
            // SpecialCustomerClicked is static, so its handlers outlive this guest; the handler is
            // removed right after the one click it should count.
            SpecialCustomerBehaviour.SpecialCustomerClicked += onClicked;

            // Ten seconds let the guest reach its slot and wait there with a Pending order.
            kitchen.StepSeconds(10f);
            Assert.Equal(SushiOrderState.Pending, OrderState(guest));
            // Clicking the waiting guest accepts: the order turns Active and the guest waits for
            // its dish.
            kitchen.Click(customer.SushiCustomerClickable);
            SpecialCustomerBehaviour.SpecialCustomerClicked -= onClicked;
            Assert.Equal((1, State.WaitingForOrder, SushiOrderState.Active), (clicked, guest.CurrentState, OrderState(guest)));
            // The plate goes onto this special slot and the ready nigiri onto the plate. No flag
            // is clicked: the 15 s of steps alone take the guest through serving, its reaction and
            // leaving.
            kitchen.Click(kitchen.Plate);
            kitchen.Click(slot.SlotSpawnPoints[0]);
            kitchen.Click(kitchen.ReadyNigiri);
            kitchen.Click(kitchen.Plate);
            kitchen.StepSeconds(15f);

            Assert.Equal(new[] { State.WaitingForOrderAcceptance, State.WaitingForOrder, State.ReactingToOrder, State.HeadingToFinalDestination, State.Done }, states);
            // The guest's object is destroyed, which Unity's == reports as null, and the freed
            // slot is filled again.
            Assert.True(customer == null);
            Assert.True(slot.Occupant != null, "a new guest takes the freed slot");
            Assert.Equal(SushiOrderState.Served, OrderState(guest));
            Assert.True(Game.CurrentSushiGameService.DishServe.TryFindOrderDishServeResult(guest.AssignedOrderUniqueId, out var served));
            // The guest holds the same result object the service recorded under its order id.
            Assert.Same(served, guest.DishServeResult);
        }

        [Fact]
        public void AHoveredGuestDeclinesItsOrderAndLeaves()
        {
            Kitchen kitchen = StartKitchen();
            kitchen.Click(kitchen.Clock);
            kitchen.StepSeconds(10f);
            SushiCustomer customer = kitchen.CheckoutStand.SpecialCheckoutSlots[1].Occupant;
            var guest = Behaviour(customer);

            // Pressing SortPrevious while pointing at the clock leaves the order Pending; the key
            // acts only when the pointer is on the guest.
            kitchen.PointAt(kitchen.Clock);
            kitchen.Press("SortPrevious");
            Assert.Equal(SushiOrderState.Pending, OrderState(guest));
            kitchen.PointAt(customer.SushiCustomerClickable);
            kitchen.Press("SortPrevious");

            // Declining sets the order to Declined, sends the guest off and plays the negative
            // feedback sound group.
            Assert.Equal((State.HeadingToFinalDestination, SushiOrderState.Declined), (guest.CurrentState, OrderState(guest)));
            Assert.Contains("Sushi_CustomerFeedbackNegative", MasterAudio.PlayedGroups);
        }

        [Fact]
        public void TheCleanupPhaseDeclinesTheWaitingOrdersAndSendsTheGuestsAway()
        {
            Kitchen kitchen = StartKitchen();
            kitchen.Click(kitchen.Clock);
            kitchen.StepSeconds(10f);
            var slots = kitchen.CheckoutStand.SpecialCheckoutSlots;
            // Slot 0's guest is left Pending and slot 1's is accepted, so the cleanup is checked
            // against both states.
            var pending = Behaviour(slots[0].Occupant);
            var accepted = Behaviour(slots[1].Occupant);
            kitchen.Click(slots[1].Occupant.SushiCustomerClickable);
            Assert.Equal((State.WaitingForOrderAcceptance, State.WaitingForOrder), (pending.CurrentState, accepted.CurrentState));

            // A second clock click moves the day into the cleanup phase.
            kitchen.Click(kitchen.Clock);

            Assert.Equal(SushiDayPhase.Cleanup, Game.CurrentSushiGameService.SushiTime.CurrentPhase);
            // Both orders end Declined, the accepted one included.
            foreach (var guest in new[] { pending, accepted })
            {
                Assert.Equal((State.HeadingToFinalDestination, SushiOrderState.Declined), (guest.CurrentState, OrderState(guest)));
            }

            // After 15 s both guests are Done and every special slot is free.
            kitchen.StepSeconds(15f);
            Assert.Equal((State.Done, State.Done), (pending.CurrentState, accepted.CurrentState));
            Assert.All(slots, x => Assert.False(x.IsOccupied));
        }

        [Fact]
        public void AnAcceptedOrderExpiresAndItsGuestLeavesWhileAPendingOneWaits()
        {
            Kitchen kitchen = StartKitchen();
            // The order duration is set by reflection before the phase starts, so the accepted
            // order below runs out within the 1.1 s step.
            EngineHost.SetField(Game.Configurations.Sushi.Customers, "orderDuration", 1f);
            kitchen.Click(kitchen.Clock);
            kitchen.StepSeconds(10f);
            var slots = kitchen.CheckoutStand.SpecialCheckoutSlots;
            var accepted = Behaviour(slots[0].Occupant);
            var pending = Behaviour(slots[1].Occupant);
            var expired = new List<int>();
            Game.CurrentSushiGameService.Orders.OrderExpired += expired.Add;

            // Only slot 0's guest is accepted. Its order expires and raises OrderExpired with its
            // id, while slot 1's order stays Pending.
            kitchen.Click(slots[0].Occupant.SushiCustomerClickable);
            kitchen.StepSeconds(1.1f);

            Assert.Equal(new[] { accepted.AssignedOrderUniqueId }, expired);
            Assert.Equal((State.HeadingToFinalDestination, SushiOrderState.Expired), (accepted.CurrentState, OrderState(accepted)));
            Assert.Contains("Sushi_CustomerFeedbackNegative", MasterAudio.PlayedGroups);
            Assert.Equal((State.WaitingForOrderAcceptance, SushiOrderState.Pending), (pending.CurrentState, OrderState(pending)));
        }

        [Fact]
        public void AGuestWhoseWatchdogCompletedItThrowsWhenItArrivesToo()
        {
            Kitchen kitchen = StartKitchen();
            int completed = 0;
            // The guest starts 30 units from its final destination, at x = -10 heading to x = 20.
            var data = Resume(kitchen, State.HeadingToFinalDestination, 20f, () => completed++);

            // Within 20.5 s the behaviour is Done and onComplete has run once.
            kitchen.StepSeconds(20.5f);
            Assert.Equal((1, State.Done), (completed, data.currentState));
            // Stepping on throws InvalidOperationException, and the count stays 1, so onComplete
            // does not run a second time.
            Assert.Throws<InvalidOperationException>(() => kitchen.StepSeconds(30f));
            Assert.Equal(1, completed);
        }

        [Fact]
        public void AGuestLoadedWhileLeavingStandsUpWalksOffAndCompletes()
        {
            Kitchen kitchen = StartKitchen();
            int completed = 0;
            // In the Leaving state the guest is 2 units from x = -8, and 5 s suffice for it to
            // finish with one completion.
            var data = Resume(kitchen, State.Leaving, -8f, () => completed++);

            kitchen.StepSeconds(5f);
            Assert.Equal((1, State.Done), (completed, data.currentState));
        }

        /// <summary>
        /// A guest at x = -10 resumed in the given state, as a load resumes it, heading to x.
        /// </summary>
        private static SpecialCustomerBehaviourData Resume(Kitchen kitchen, State state, float x, Action onComplete)
        {
            // The caller keeps this data object: the behaviour writes its state into it, which the
            // tests read back as data.currentState.
            var data = new SpecialCustomerBehaviourData
            {
                currentState = state,
                targetCheckoutSlot = kitchen.CheckoutStand.SpecialCheckoutSlots[0],
                finalDestination = new Vector3(x, 0f, -8f),
            };
            // A random customer from the kitchen's provider is placed at x = -10 and driven by a
            // behaviour built on this data and callback.
            kitchen.CustomersProvider.GetRandomCustomer().Init(new Vector3(-10f, 0f, -8f), Quaternion.identity, null, 0.5f, new SpecialCustomerBehaviour(data, onComplete), null);
            return data;
        }

        /// <summary>
        /// Reads the customer's private behaviour field through EngineHost's reflection helper.
        /// </summary>
        private static SpecialCustomerBehaviour Behaviour(SushiCustomer customer) => EngineHost.GetField<SpecialCustomerBehaviour>(customer, "behaviour");

        private static SushiOrderState OrderState(SpecialCustomerBehaviour guest)
        {
            // Fails the test when the service knows no order for the guest's id, rather than
            // returning a default state.
            Assert.True(Game.CurrentSushiGameService.Orders.TryGetOrderState(guest.AssignedOrderUniqueId, out var state));
            return state;
        }
    }
}
