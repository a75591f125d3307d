/*
 * The phone's gacha app in the example's kitchen: the points shop reached through its tab and
 * bought from with its buttons, the shop's unlock badge, the buttons under a gamepad and a mouse,
 * the recipe list and its details, and the rounded bar around the owned points.
 */
using System.Collections.Generic;
using System.Linq;
using Baking.GUI.PhoneUI;
using CS.GUI;
using DSV;
using Rewired;
using Sushi.Example;
using Sushi.GUI.Phone;
using Sushi.GUI.Phone.Gacha;
using Sushi.GUI.Phone.RecipeDetails;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Sushi.Tests
{
    /// <summary>
    /// Each test builds its own kitchen through OpenGacha, which sets the three fields below. The
    /// helpers read through app and shop, so they work only after OpenGacha has run.
    /// </summary>
    public class GachaAppTests : KitchenTest
    {
        private Kitchen kitchen;
        private SushiGachaApp app;
        private PointsShopView shop;

        /// <summary>
        /// Reads a field by name through EngineHost. The names passed in here must match the fields
        /// of the views they read.
        /// </summary>
        private static T Field<T>(object target, string name) => EngineHost.GetField<T>(target, name);

        /// <summary>
        /// Reads the buttons of the app's GenericTabs in order. Index 1 is the shop tab, since
        /// pressing it opens the shop in the first test.
        /// </summary>
        private Button Tab(int index) => Field<List<Button>>(Field<GenericTabs>(app, "tabs"), "tabButtons")[index];

        private ExtendableButton ShopButton(string name) => Field<ExtendableButton>(shop, name);

        /// <summary>
        /// Presses one of the shop's Button fields, either a staging button or confirm.
        /// </summary>
        private void Press(string button) => Field<Button>(shop, button).Press();

        /// <summary>
        /// Returns the shown text of a TMP_Text field of the shop, so the counts are compared as
        /// strings.
        /// </summary>
        private string Text(string field) => Field<TMP_Text>(shop, field).text;

        /// <summary>
        /// Starts the kitchen, the player at the maximum level when asked, and opens the gacha app.
        /// </summary>
        private void OpenGacha(bool maxLevel)
        {
            kitchen = StartKitchen();
            if (maxLevel)
            {
                // The 140 experience puts the player at the maximum level, where the shop tab
                // appears. Without it the tab stays hidden, as the recipe-list test checks.
                Game.CurrentSushiGameService.PlayerStats.AddExperience(140);
            }

            // Both views are fetched before the app opens so the tests can compare them by
            // reference with app.CurrentView.
            app = PhoneController.Me.GetApp<SushiGachaApp>();
            shop = PhoneController.Me.GetView<PointsShopView>();
            PhoneController.Me.OpenApp(app);
            // One kitchen step runs a frame after opening, before anything is asserted.
            kitchen.Step();
        }

        private void Reopen()
        {
            // Hiding and then opening again is what lets the recipe-list test see recipes upgraded
            // in between. The first test uses it to check that the last view is kept.
            PhoneController.Me.HideWindow();
            PhoneController.Me.OpenApp(app);
        }

        [Fact]
        public void AtTheMaximumLevelTheShopTabOpensTheShopClearsItsBadgeAndBuysPoints()
        {
            OpenGacha(true);
            // The badge is found through the shop tab's parents, on the
            // ShopUnlockedBadgeController above it.
            var badge = Field<GameObject>(Tab(1).GetComponentInParent<ShopUnlockedBadgeController>(), "badgeGameObject");
            Assert.True(Tab(1).gameObject.activeSelf && badge.activeSelf);
            Assert.IsType<RecipeListView>(app.CurrentView);

            Tab(1).Press();
            Assert.Same(shop, app.CurrentView);
            // Opening the shop hides the badge and also clears it from the notifications, under
            // BadgeType.Other with the controller's id.
            Assert.False(badge.activeSelf || Game.CurrentSushiGameService.Notifications.HasBadge(BadgeType.Other, ShopUnlockedBadgeController.BADGE_ID));
            Assert.Equal("40", Text("ownedPointsText"));

            Press("buyMediumButton");
            // The staged amount starts at 1, and the medium button makes it 11. A price of 440 for
            // 11 points is 40 cash per point.
            Assert.Equal("11", Text("stagedPointsText"));
            Assert.Equal("440", Text("currentPriceText"));
            Press("confirmBuyButton");
            // Confirming pays the price: the starting 1000 less 440 leaves 560, and the money
            // count shows the same. Owned points go from 40 to 40 + 11 = 51, and the staged amount
            // falls back to 1.
            Assert.Equal(560f, PlayerStats.Me.Cash);
            Assert.Equal(560, Field<GUIResourceCount>(shop, "ownedMoneyCount").Count);
            Assert.Equal(51, Game.CurrentSushiGameService.PlayerStats.GachaPoints);
            Assert.Equal("51", Text("ownedPointsText"));
            Assert.Equal("1", Text("stagedPointsText"));

            // The app opens again on the view it was left on, in step with its tabs.
            Reopen();
            Assert.Same(shop, app.CurrentView);
        }

        [Fact]
        public void TheStagedAmountStaysInItsRangeAndMaxTakesWhatTheCashAffords()
        {
            OpenGacha(true);
            Tab(1).Press();

            // Max stages what the cash affords: 1000 at 40 per point is 25.
            Press("maxButton");
            Assert.Equal("25", Text("stagedPointsText"));
            // Two big presses from 25 reach 100, the top of the range. Plus is disabled there, and
            // so is confirm, since 100 points would cost 4000.
            Press("buyBigButton");
            Press("buyBigButton");
            Assert.Equal("100", Text("stagedPointsText"));
            Assert.False(ShopButton("plusButton").interactable || ShopButton("confirmBuyButton").interactable);

            // Min stages 1, the bottom of the range, where minus is disabled. One plus then makes
            // 2.
            Press("minButton");
            Assert.False(ShopButton("minusButton").interactable);
            Press("plusButton");
            Assert.Equal("2", Text("stagedPointsText"));

            // Taking 990.5 leaves 9.5 cash, less than one point's 40. Max can then only stage the
            // minimum of 1, and confirm stays disabled.
            PlayerStats.Me.ChangeCash(-990.5f, PlayerStats.CashType.DUMMY);
            Press("maxButton");
            Assert.Equal("1", Text("stagedPointsText"));
            Assert.False(ShopButton("confirmBuyButton").interactable);
        }

        [Fact]
        public void UnderAGamepadTheButtonsStayReachableAndAnUnaffordableConfirmOnlyAnimates()
        {
            OpenGacha(true);
            // This leaves 10 cash, below the 40 that one point costs.
            PlayerStats.Me.ChangeCash(-990f, PlayerStats.CashType.DUMMY);
            ReInput.SetLastActiveControllerType(ControllerType.Joystick);
            // Under a gamepad, a positive UITabs axis moves from the recipe list to the shop.
            Kitchen.Device.SetAxis("UITabs", 1f);
            kitchen.Step();
            Assert.Same(shop, app.CurrentView);

            var confirm = ShopButton("confirmBuyButton");
            // On arrival the shop selects confirm, and minus and plus show different presets, 1
            // and 0.
            Assert.Same(confirm.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.Equal(1, ShopButton("minusButton").CurrentPreset);
            Assert.Equal(0, ShopButton("plusButton").CurrentPreset);

            // Switching to the mouse clears the selection and the minus preset. It disables minus
            // at the minimum and the unaffordable confirm, while plus stays usable.
            ReInput.SetLastActiveControllerType(ControllerType.Mouse);
            Assert.Null(EventSystem.current.currentSelectedGameObject);
            Assert.Equal(0, ShopButton("minusButton").CurrentPreset);
            Assert.False(ShopButton("minusButton").interactable || confirm.interactable);
            Assert.True(ShopButton("plusButton").interactable);

            // Back on the gamepad, minus and confirm are interactable again so they can be
            // reached, and confirm takes preset 1.
            ReInput.SetLastActiveControllerType(ControllerType.Joystick);
            Assert.True(ShopButton("minusButton").interactable && confirm.interactable);
            Assert.Equal(1, confirm.CurrentPreset);
            // Pressing the unaffordable confirm only sets the money count's Insufficient animator
            // flag. Cash stays at 10 and points at 40.
            confirm.Press();
            Assert.True(Field<Animator>(Field<GUIResourceCount>(shop, "ownedMoneyCount"), "animator").GetBool("Insufficient"));
            Assert.Equal(10f, PlayerStats.Me.Cash);
            Assert.Equal(40, Game.CurrentSushiGameService.PlayerStats.GachaPoints);
        }

        [Fact]
        public void TheRecipeListFollowsLevelsAndBeltsByRarityAndOpensUnlockedDetails()
        {
            OpenGacha(false);
            // Items is a local function, so every call reads the scroll view's items as they are
            // after the latest reopen.
            var scrollView = Field<DynamicScrollView>(PhoneController.Me.GetView<RecipeListView>(), "recipesScrollView");
            List<GUIRecipeListItem> Items() => scrollView.Items.Cast<GUIRecipeListItem>().ToList();
            // Below the maximum level the shop tab is hidden, and with no upgraded recipe the list
            // is empty.
            Assert.False(Tab(1).gameObject.activeSelf);
            Assert.Empty(Items());

            var recipes = Game.CurrentSushiGameService.Recipes;
            // Recipe 3 at level 1 shows up after a reopen as the only item.
            recipes.SetRecipeUpgradeLevel(3, 1);
            Reopen();
            Assert.Equal(3, Items().Single().Data.Recipe.RecipeId);

            // The white belt brings the salmon recipes, common, before the rare tuna.
            Game.CurrentSushiGameService.PlayerStats.AddExperience(20);
            recipes.SetRecipeUpgradeLevel(3, 2);
            Reopen();
            Assert.Equal(new[] { 1, 2, 4, 3 }, Items().Select(x => x.Data.Recipe.RecipeId));
            // The three recipes the belt brings are listed at level 0, and recipe 3 keeps the
            // level 2 set just above.
            Assert.Equal(new[] { 0, 0, 0, 2 }, Items().Select(x => x.Data.RecipeLevel));

            // The hidden shop tab is out of the gamepad's reach.
            ReInput.SetLastActiveControllerType(ControllerType.Joystick);
            Kitchen.Device.SetAxis("UITabs", 1f);
            kitchen.Step();
            Assert.IsType<RecipeListView>(app.CurrentView);
            // The gamepad selects the first item, recipe 1 at level 0. Accepting it leaves the
            // gacha app current, so no details open for it.
            Assert.Same(Items()[0].gameObject, EventSystem.current.currentSelectedGameObject);
            kitchen.Press("UIAccept");
            Assert.Same(app, PhoneController.Me.CurrentApp);

            ReInput.SetLastActiveControllerType(ControllerType.Mouse);
            // A mouse click on the fourth item, recipe 3 at level 2, switches to the recipes app
            // and opens that recipe's details.
            Field<Button>(Items()[3], "button").Press();
            var details = PhoneController.Me.GetView<RecipeDetailsView>();
            Assert.IsType<SushiRecipesApp>(PhoneController.Me.CurrentApp);
            Assert.True(details.Active);
            Assert.Equal("DLC_Sushi_recipe_tunaSashimi", details.Data.NameLocId);

            // The return button goes back to the gacha app on its recipe list.
            Field<Button>(details, "returnButton").Press();
            Assert.Same(app, PhoneController.Me.CurrentApp);
            Assert.IsType<RecipeListView>(app.CurrentView);
        }

        [Fact]
        public void TheRoundedBarTakesItsHeightFromTheContentAndSizesItsSidesAndMiddle()
        {
            OpenGacha(true);
            Tab(1).Press();
            // One more step runs the bar's layout before its sizes are read.
            kitchen.Step();
            var bar = shop.GetComponentInChildren<RoundedLayoutGroup>();
            var rect = (RectTransform) bar.transform;
            var side = Field<RectTransform[]>(bar, "sides")[1];
            var middle = Field<RectTransform>(bar, "middle");
            var content = Field<RectTransform>(bar, "contentObject");
            // Each side is half the bar's height, and the middle takes the rest of the width: 80 /
            // 2 = 40 and 300 - 2 × 40 = 220. The content is 50 high inside the 80-high bar.
            Assert.Equal(new Vector2(300f, 80f), rect.sizeDelta);
            Assert.Equal(40f, side.sizeDelta.x);
            Assert.Equal(220f, middle.sizeDelta.x);
            Assert.Equal(50f, content.sizeDelta.y);

            content.GetComponent<LayoutElement>().preferredHeight = 100f;
            // With a preferred height of 100 and forceExpandContent on, the bar becomes 120 high
            // and the content fills all of it. The same rule gives sides of 120 / 2 = 60 and a
            // middle of 300 - 120 = 180.
            EngineHost.SetField(bar, "forceExpandContent", true);
            // This rebuilds the layout at once instead of on a later frame, so the new sizes can
            // be asserted right away.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            Assert.Equal(120f, rect.sizeDelta.y);
            Assert.Equal(60f, side.sizeDelta.x);
            Assert.Equal(180f, middle.sizeDelta.x);
            Assert.Equal(120f, content.sizeDelta.y);
        }
    }
}
