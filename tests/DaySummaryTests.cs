/*
 * Plays a day in the example kitchen and checks the day summary screen, its money and dish lists,
 * the dish view and the finish popup. Labels are private fields read through EngineHost and joined
 * by Texts. Texts keeps only the labels that are active in the hierarchy, so a hidden label drops
 * out of the string. The first test serves two regular dishes and one order and lets the day end.
 * The second fills a day's archive record by hand to check rounding and skipped dishes. The last
 * two check the dish view's guard on Show and Hide and the popup's callbacks.
 */
using System;
using System.Linq;
using Baking.GUI.PhoneUI;
using CS.GUI;
using Sushi.DishEvaluation;
using Sushi.Example;
using Sushi.GUI;
using Sushi.GUI.DaySummary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sushi.Tests
{
    public class DaySummaryTests : KitchenTest
    {
        /// <summary>
        /// The money labels come in this order: special customer income, regular customer income,
        /// expenses and profit.
        /// </summary>
        private static readonly string[] MoneyLabels = { "specialCustomerProfitLabel", "regularCustomerProfitLabel", "expensesLabel", "profitLabel" };
        private static readonly string[] InfoLabels = { "headerLabel", "customerTypeLabel", "expRewardLabel", "moneyRewardLabel", "durationLabel" };

        [Fact]
        public void AtTheEndOfADayTheSummaryShowsItsMoneyAndDishesAndItsPopupStartsTheNextDay()
        {
            Kitchen kitchen = StartKitchen();
            var service = Game.CurrentSushiGameService;
            var regularSlots = kitchen.CheckoutStand.RegularCheckoutSlots;
            var special = kitchen.CheckoutStand.SpecialCheckoutSlots[0];
            // These clicks build the dish on the first regular slot that the summary later lists
            // as the salmon nigiri with a custom rice set, and they end with that slot's flag.
            foreach (Component target in new Component[] { kitchen.Plate, regularSlots[0].SlotSpawnPoints[0], kitchen.ReadyNigiri, kitchen.Plate,
                kitchen.RiceSource, kitchen.Plate, regularSlots[0].Flag })
            {
                kitchen.Click(target);
            }

            // A second regular dish is put straight on slot 1 and served through the serve method.
            ServingTests.PutPlate(regularSlots[1], ServingTests.Piece(6051, 15f));
            Assert.True(SushiDishServeMethods.TryServeRegularDish(regularSlots[1], out _));
            // An order from the second order set is made active and, after 30 steps, served at the
            // first special slot.
            int orderId = service.Orders.CreateOrder(Game.Configurations.Sushi.Customers.OrderSets[1], 60f);
            service.Orders.SetState(orderId, SushiOrderState.Active);
            kitchen.Step(30);
            ServingTests.PutPlate(special, ServingTests.Piece(6041, 20f));
            Assert.True(SushiDishServeMethods.TryServeOrderDish(orderId, special, out _));
            // Two clock clicks skip to cleanup. With the phone shown, 60.5 s more end the day,
            // open the summary and hide the phone.
            kitchen.Click(kitchen.Clock);
            kitchen.Click(kitchen.Clock);
            PhoneController.Me.ForceShowPhone();
            kitchen.StepSeconds(60.5f);

            var view = kitchen.DaySummaryView;
            Assert.True(view.gameObject.activeSelf);
            Assert.False(PhoneController.Me.Active);
            Assert.Equal("1", Texts(view.GetComponentInChildren<GUISushiDaySummaryCommonInfo>(), "dayLabel"));
            // Income is 6 from the order and 18 from the two regular dishes, with no expenses, so
            // the profit is 24.
            Assert.Equal("6 18 0 24", Texts(view.GetComponentInChildren<GUISushiDaySummaryMoneyInfo>(), MoneyLabels));
            var rows = view.GetComponentsInChildren<GUISushiDaySummaryDishControl>();
            // The rows list the order first, then the regular dishes in the order they were
            // served.
            Assert.Equal(new[] { "Sashimi duo Special customer", "Salmon nigiri Regular customer", "Tuna sashimi Regular customer" },
                rows.Select(x => Texts(x, "nameLabel", "customerTypeLabel")));

            // The nigiri with a rice blob: the element list, and the multi list for the selected element.
            rows[1].GetComponent<Button>().Press();
            var info = kitchen.DishView.GetComponentInChildren<GUISushiDishBasicInfo>();
            // A regular dish has no duration label, so only four of the five info labels appear.
            Assert.Equal("Salmon nigiri Regular customer +10 XP 12", Texts(info, InfoLabels));
            Assert.Equal("Good", Texts(info.GetComponentInChildren<GUISushiDishRatingControl>(), "label"));
            Assert.Equal(new[] { false, true, false }, rows.Select(x => x.IsSelected));
            var elements = kitchen.DishView.GetComponentsInChildren<GUISushiDishElementControl>();
            Assert.Equal(new[] { true, false }, elements.Select(x => x.IsSelected));
            Assert.Equal("Salmon nigiri", Texts(kitchen.DishView, "selectedElementNameLabel"));
            // Each product row joins the name, the mass and the passed and failed requirement
            // labels. Passed requirements carry this green sprite tag.
            string ok = "<sprite=0 color=#00FF00>";
            Assert.Equal(new[] { $"Cooked rice 40 g {ok}Recipe {ok}Quantity {ok}Shape {ok}Placement", $"Cooked rice 20 g {ok}Quantity",
                $"Salmon slice 20 g {ok}Quantity" }, ProductRows(kitchen, "multiElementsProductsList"));
            // Selecting the second element swaps the multi list to that element's products: here
            // 100 g of rice that fails with no recipe.
            elements[1].GetComponent<ExtendableButton>().Press();
            Assert.Equal(new[] { false, true }, elements.Select(x => x.IsSelected));
            Assert.Equal("Custom set", Texts(kitchen.DishView, "selectedElementNameLabel"));
            Assert.Equal(new[] { "Cooked rice 100 g <sprite=1 color=#FF0000>No recipe" }, ProductRows(kitchen, "multiElementsProductsList"));

            // The tuna sashimi has one element: no element list, and the single list.
            rows[2].GetComponent<Button>().Press();
            // With only one element the element controls are gone. Its products go to the single
            // list, which leaves the multi list empty.
            Assert.Empty(kitchen.DishView.GetComponentsInChildren<GUISushiDishElementControl>());
            Assert.Equal(new[] { $"Tuna slice 15 g {ok}Recipe {ok}Quantity" }, ProductRows(kitchen, "singleElementProductsList"));
            Assert.Empty(ProductRows(kitchen, "multiElementsProductsList"));
            rows[0].GetComponent<Button>().Press();
            // The order's row shows all five labels, its duration included.
            Assert.Equal("Sashimi duo Special customer +5 XP 6 00:01", Texts(info, InfoLabels));

            // Cancel keeps the summary open. Confirm closes both the summary and the popup and
            // starts day 2 in preparation.
            Press(kitchen.DaySummary, "finishButton");
            Press(kitchen.FinishPopup, "cancelButton");
            Assert.Equal((false, true), (kitchen.FinishPopup.gameObject.activeSelf, view.gameObject.activeSelf));
            Press(kitchen.DaySummary, "finishButton");
            Press(kitchen.FinishPopup, "confirmButton");
            Assert.Equal((false, false), (kitchen.FinishPopup.gameObject.activeSelf, view.gameObject.activeSelf));
            Assert.Equal((2, SushiDayPhase.Preparation), (service.DayFlow.CurrentDay, service.SushiTime.CurrentPhase));
        }

        [Fact]
        public void DishesWithoutAServeResultAreSkippedAndMoneyIsFlooredAfterSumming()
        {
            Kitchen kitchen = StartKitchen();
            var service = Game.CurrentSushiGameService;
            // Day 3's archive record is filled by hand, with income 120.7 and expenses -40.2.
            var day = service.DataArchive.GetDayData(3);
            day.Money.Income = 120.7f;
            day.Money.Expenses = -40.2f;
            var evaluation = new DishEvaluationData(1f, Array.Empty<DishElementEvaluationData>());
            // Two orders with rewards of 2.6 and 3.6 are recorded for the day.
            foreach (float reward in new[] { 2.6f, 3.6f })
            {
                int orderId = service.Orders.CreateOrder(new SushiOrderSet(), 60f);
                day.Dishes.OrderIds.Add(orderId);
                service.DishServe.RecordOrderDish(new OrderDishServeResult(orderId, evaluation, 1, reward));
            }

            // Of the two regular ids, only id 8 gets a serve result, so id 7 has no row.
            day.Dishes.RegularDishIds.AddRange(new[] { 7, 8 });
            service.DishServe.RecordRegularDish(new RegularDishServeResult(8, evaluation, 1, 1.5f));
            var view = kitchen.DaySummaryView;
            view.gameObject.SetActive(true);
            view.Show(3);

            var money = view.GetComponentInChildren<GUISushiDaySummaryMoneyInfo>();
            // Sums are floored after adding. 2.6 + 3.6 = 6.2 gives 6, 1.5 gives 1, -40.2 gives
            // -41, and 120.7 - 40.2 = 80.5 gives 80. The expense label is red and the profit label
            // white.
            Assert.Equal("6 1 -41 80", Texts(money, MoneyLabels));
            Assert.Equal((Color.red, Color.white), (EngineHost.GetField<TMP_Text>(money, "expensesLabel").color, EngineHost.GetField<TMP_Text>(money, "profitLabel").color));
            // Each row's own reward is floored on its own, so the order rows show 2 and 3, which
            // sum to 5, not the 6 shown above.
            Assert.Equal(new[] { 2, 3, 1 }, view.GetComponentsInChildren<GUISushiDaySummaryDishControl>().Select(x => x.Data.MoneyReward));
            var header = EngineHost.GetField<GameObject>(view.GetComponentInChildren<GUISushiDaySummaryDishList>(), "headerObject");
            Assert.True(header.activeSelf);
            // A day with no dishes hides the list header and shows no rows.
            view.Show(4);
            Assert.False(header.activeSelf);
            Assert.Empty(view.GetComponentsInChildren<GUISushiDaySummaryDishControl>());
        }

        [Fact]
        public void TheDishViewThrowsOnASecondShowOrHide()
        {
            Kitchen kitchen = StartKitchen();
            kitchen.DaySummaryView.gameObject.SetActive(true);

            // A second Show throws InvalidOperationException. After the hide button, a second Hide
            // throws as well.
            kitchen.DishView.Show();
            Assert.Throws<InvalidOperationException>(() => kitchen.DishView.Show());
            Press(kitchen.DishView, "hideButton");
            Assert.False(kitchen.DishView.IsShown);
            Assert.Throws<InvalidOperationException>(() => kitchen.DishView.Hide());
        }

        [Fact]
        public void ThePopupRunsTheChosenCallbackAndHidesItselfOnlyWithAutoHide()
        {
            var popup = StartKitchen().FinishPopup;
            string calls = "";
            // With autoHide off, both buttons run their callbacks and the popup stays active.
            EngineHost.SetField(popup, "autoHide", false);

            popup.Show(() => calls += "c", () => calls += "x");
            Press(popup, "confirmButton");
            Press(popup, "cancelButton");
            Assert.Equal(("cx", true), (calls, popup.gameObject.activeSelf));
            // With autoHide on, a pressed button runs its callback and deactivates the popup.
            EngineHost.SetField(popup, "autoHide", true);
            Press(popup, "cancelButton");
            Assert.Equal(("cxx", false), (calls, popup.gameObject.activeSelf));
            // A null cancel callback is accepted. Show brings the popup back, and confirm still
            // runs its callback.
            popup.Show(() => calls += "C", null);
            Press(popup, "confirmButton");
            Assert.Equal(("cxxC", false), (calls, popup.gameObject.activeSelf));
            // With autoHide off again, confirm after a fresh Show runs only the new callback.
            EngineHost.SetField(popup, "autoHide", false);
            popup.Show(() => calls += "D", null);
            Press(popup, "confirmButton");
            Assert.Equal("cxxCD", calls);
        }

        /// <summary>
        /// Presses the private Button field with that name.
        /// </summary>
        private static void Press(Component owner, string button) => EngineHost.GetField<Button>(owner, button).Press();

        /// <summary>
        /// The texts of the shown labels, joined by spaces.
        /// </summary>
        private static string Texts(Component owner, params string[] labels) =>
            string.Join(" ", labels.Select(x => EngineHost.GetField<TMP_Text>(owner, x)).Where(x => x.gameObject.activeInHierarchy).Select(x => x.text));

        /// <summary>
        /// Each product control in the named list gives one string made of its shown labels.
        /// </summary>
        private static string[] ProductRows(Kitchen kitchen, string list) =>
            EngineHost.GetField<GUISushiDishProductList>(kitchen.DishView, list).GetComponentsInChildren<GUISushiDishProductControl>()
                .Select(x => Texts(x, "productNameLabel", "massLabel", "passedRequirementsLabel", "failedRequirementsLabel")).ToArray();
    }
}
