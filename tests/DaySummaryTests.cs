using System;
using System.Linq;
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
        [Fact]
        public void AtTheEndOfADayTheSummaryShowsItsMoneyAndDishesAndItsPopupStartsTheNextDay()
        {
            Kitchen kitchen = StartKitchen();
            var service = Game.CurrentSushiGameService;
            var regularSlots = kitchen.CheckoutStand.RegularCheckoutSlots;
            var special = kitchen.CheckoutStand.SpecialCheckoutSlots[0];
            foreach (Component target in new Component[] { kitchen.Plate, regularSlots[0].SlotSpawnPoints[0], kitchen.ReadyNigiri, kitchen.Plate,
                kitchen.RiceSource, kitchen.Plate, regularSlots[0].Flag })
            {
                kitchen.Click(target);
            }

            ServingTests.PutPlate(regularSlots[1], ServingTests.Piece(6051, 15f));
            Assert.True(SushiDishServeMethods.TryServeRegularDish(regularSlots[1], out _));
            int orderId = service.Orders.CreateOrder(JsonUtility.FromJson<SushiOrderSet>("{\"localizationId\":\"DLC_Sushi_set\",\"recipeIds\":[2]}"), 60f);
            service.Orders.SetState(orderId, SushiOrderState.Active);
            kitchen.Step(30);
            ServingTests.PutPlate(special, ServingTests.Piece(6041, 20f));
            Assert.True(SushiDishServeMethods.TryServeOrderDish(orderId, special, out _));
            kitchen.Bootstrap.Phone.ForceShowPhone();
            for (int i = 0; i < 3; i++)
            {
                service.SushiTime.SkipPhase();
            }

            var view = kitchen.DaySummaryView;
            Assert.True(view.gameObject.activeSelf);
            Assert.False(kitchen.Bootstrap.Phone.Active);
            Assert.Equal("1", Text(view.GetComponentInChildren<GUISushiDaySummaryCommonInfo>(), "dayLabel"));
            Assert.Equal(new[] { "6", "18", "0", "24" }, MoneyTexts(view));
            var rows = view.GetComponentsInChildren<GUISushiDaySummaryDishControl>();
            Assert.Equal(new[] { "DLC_Sushi_set", "DLC_Sushi_recipe_salmonNigiri", "DLC_Sushi_recipe_tunaSashimi" }, rows.Select(x => Text(x, "nameLabel")));
            Assert.Equal(new[] { "Special customer", "Regular customer" }, rows.Take(2).Select(x => Text(x, "customerTypeLabel")));

            // The nigiri with a rice blob: the element list, and the multi list for the selected element.
            rows[1].GetComponent<Button>().Press();
            var info = kitchen.DishView.GetComponentInChildren<GUISushiDishBasicInfo>();
            Assert.Equal(new[] { "DLC_Sushi_recipe_salmonNigiri", "+10 XP", "12" }, new[] { "headerLabel", "expRewardLabel", "moneyRewardLabel" }.Select(x => Text(info, x)));
            Assert.False(EngineHost.GetField<TMP_Text>(info, "durationLabel").gameObject.activeSelf);
            Assert.Equal("DLC_Sushi_rating_good", EngineHost.GetField<AutoLocalizedTextMeshProUGUI>(info.GetComponentInChildren<GUISushiDishRatingControl>(), "label").LocId);
            Assert.Equal(new[] { false, true, false }, rows.Select(x => x.IsSelected));
            var elements = kitchen.DishView.GetComponentsInChildren<GUISushiDishElementControl>();
            Assert.Equal(new[] { true, false }, elements.Select(x => x.IsSelected));
            Assert.Equal("DLC_Sushi_recipe_salmonNigiri", EngineHost.GetField<AutoLocalizedTextMeshProUGUI>(kitchen.DishView, "selectedElementNameLabel").LocId);
            string ok = "<sprite=0 color=#00FF00>";
            Assert.Equal(new[] { $"DLC_Sushi_cookedRice 40 g {ok}Recipe {ok}Quantity {ok}Shape {ok}Placement", $"DLC_Sushi_cookedRice 20 g {ok}Quantity",
                $"DLC_Sushi_salmonSlice 20 g {ok}Quantity" }, ProductRows(kitchen, "multiElementsProductsList"));
            Assert.Empty(ProductRows(kitchen, "singleElementProductsList"));
            elements[1].GetComponent<ExtendableButton>().Press();
            Assert.Equal(new[] { false, true }, elements.Select(x => x.IsSelected));
            Assert.Equal("Custom set", Text(kitchen.DishView, "selectedElementNameLabel"));
            Assert.Equal(new[] { "DLC_Sushi_cookedRice 100 g <sprite=1 color=#FF0000>No recipe" }, ProductRows(kitchen, "multiElementsProductsList"));

            // The tuna sashimi has one element: no element list, and the single list.
            rows[2].GetComponent<Button>().Press();
            Assert.Empty(kitchen.DishView.GetComponentsInChildren<GUISushiDishElementControl>());
            Assert.Equal(new[] { $"DLC_Sushi_tunaSlice 15 g {ok}Recipe {ok}Quantity" }, ProductRows(kitchen, "singleElementProductsList"));
            Assert.Empty(ProductRows(kitchen, "multiElementsProductsList"));
            rows[0].GetComponent<Button>().Press();
            Assert.Equal(new[] { "+5 XP", "6", "00:01" }, new[] { "expRewardLabel", "moneyRewardLabel", "durationLabel" }.Select(x => Text(info, x)));

            var finish = EngineHost.GetField<Button>(kitchen.DaySummary, "finishButton");
            finish.Press();
            EngineHost.GetField<Button>(kitchen.FinishPopup, "cancelButton").Press();
            Assert.False(kitchen.FinishPopup.gameObject.activeSelf);
            Assert.True(view.gameObject.activeSelf);
            finish.Press();
            EngineHost.GetField<Button>(kitchen.FinishPopup, "confirmButton").Press();
            Assert.False(kitchen.FinishPopup.gameObject.activeSelf);
            Assert.False(view.gameObject.activeSelf);
            Assert.Equal((2, SushiDayPhase.Preparation), (service.DayFlow.CurrentDay, service.SushiTime.CurrentPhase));
        }

        [Fact]
        public void DishesWithoutAServeResultAreSkippedAndMoneyIsFlooredAfterSumming()
        {
            Kitchen kitchen = StartKitchen();
            var service = Game.CurrentSushiGameService;
            var day = service.DataArchive.GetDayData(3);
            day.Money.Income = 120.7f;
            day.Money.Expenses = -40.2f;
            var evaluation = new DishEvaluationData(1f, Array.Empty<DishElementEvaluationData>());
            foreach (float reward in new[] { 2.6f, 3.6f })
            {
                int orderId = service.Orders.CreateOrder(new SushiOrderSet(), 60f);
                day.Dishes.OrderIds.Add(orderId);
                service.DishServe.RecordOrderDish(new OrderDishServeResult(orderId, evaluation, 1, reward));
            }

            day.Dishes.RegularDishIds.AddRange(new[] { 7, 8 });
            service.DishServe.RecordRegularDish(new RegularDishServeResult(8, evaluation, 1, 1.5f));
            var view = kitchen.DaySummaryView;
            view.gameObject.SetActive(true);
            view.Show(3);

            Assert.Equal(new[] { "6", "1", "-41", "80" }, MoneyTexts(view));
            var money = view.GetComponentInChildren<GUISushiDaySummaryMoneyInfo>();
            Assert.Equal((Color.red, Color.white), (EngineHost.GetField<TMP_Text>(money, "expensesLabel").color, EngineHost.GetField<TMP_Text>(money, "profitLabel").color));
            Assert.Equal(new[] { 2, 3, 1 }, view.GetComponentsInChildren<GUISushiDaySummaryDishControl>().Select(x => x.Data.MoneyReward));
            var header = EngineHost.GetField<GameObject>(view.GetComponentInChildren<GUISushiDaySummaryDishList>(), "headerObject");
            Assert.True(header.activeSelf);

            view.Show(4);
            Assert.False(header.activeSelf);
            Assert.Empty(view.GetComponentsInChildren<GUISushiDaySummaryDishControl>());
        }

        [Fact]
        public void TheDishViewThrowsOnASecondShowOrHide()
        {
            Kitchen kitchen = StartKitchen();
            kitchen.DaySummaryView.gameObject.SetActive(true);

            kitchen.DishView.Show();
            Assert.Throws<InvalidOperationException>(() => kitchen.DishView.Show());
            EngineHost.GetField<Button>(kitchen.DishView, "hideButton").Press();
            Assert.False(kitchen.DishView.IsShown);
            Assert.Throws<InvalidOperationException>(() => kitchen.DishView.Hide());
        }

        [Fact]
        public void ThePopupRunsTheChosenCallbackAndHidesItselfOnlyWithAutoHide()
        {
            Kitchen kitchen = StartKitchen();
            var popup = kitchen.FinishPopup;
            var confirm = EngineHost.GetField<Button>(popup, "confirmButton");
            var cancel = EngineHost.GetField<Button>(popup, "cancelButton");
            string calls = "";
            EngineHost.SetField(popup, "autoHide", false);

            popup.Show(() => calls += "c", () => calls += "x");
            confirm.Press();
            cancel.Press();
            Assert.Equal("cx", calls);
            Assert.True(popup.gameObject.activeSelf);

            EngineHost.SetField(popup, "autoHide", true);
            cancel.Press();
            Assert.Equal("cxx", calls);
            Assert.False(popup.gameObject.activeSelf);
            popup.Show(() => calls += "C", null);
            confirm.Press();
            Assert.Equal("cxxC", calls);
            Assert.False(popup.gameObject.activeSelf);
        }

        private static string Text(Component owner, string field) => EngineHost.GetField<TMP_Text>(owner, field).text;

        private static string[] MoneyTexts(GUISushiDaySummaryMainView view) =>
            new[] { "specialCustomerProfitLabel", "regularCustomerProfitLabel", "expensesLabel", "profitLabel" }
                .Select(x => Text(view.GetComponentInChildren<GUISushiDaySummaryMoneyInfo>(), x)).ToArray();

        /// <summary>
        /// Each shown product row as its name, mass, and shown passed and failed texts.
        /// </summary>
        private static string[] ProductRows(Kitchen kitchen, string list) =>
            EngineHost.GetField<GUISushiDishProductList>(kitchen.DishView, list).GetComponentsInChildren<GUISushiDishProductControl>()
                .Select(x => string.Join(" ", new[] { "productNameLabel", "massLabel", "passedRequirementsLabel", "failedRequirementsLabel" }
                    .Select(f => EngineHost.GetField<TMP_Text>(x, f)).Where(l => l.gameObject.activeInHierarchy).Select(l => l.text))).ToArray();
    }
}
