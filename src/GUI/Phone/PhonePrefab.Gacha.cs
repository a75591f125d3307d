/*
 * The gacha app's part of the phone prefab: the recipe list (a scroll view, its item factory and an
 * inactive row template), the points shop with its widgets and its rounded points bar, and the tab
 * bar whose shop button carries the unlock badge; and the recipes app's recipe details view.
 */
using System.Collections.Generic;
using Baking.GUI.PhoneUI;
using CS.GUI;
using DSV;
using DSV.Defaults;
using Sushi.GUI.Phone.Gacha;
using Sushi.GUI.Phone.RecipeDetails;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.Phone
{
    public static partial class PhonePrefab
    {
        /// <summary>
        /// JSON that gives a background colour for each rarity value from 0 to 3. It is written
        /// into the recipe list view below with JsonUtility.FromJsonOverwrite, so its key names
        /// must match that view's serialized field names.
        /// </summary>
        private const string RARITY_COLORS = "{\"colors\":["
            + "{\"rarity\":0,\"colors\":{\"background\":{\"r\":0.8,\"g\":0.8,\"b\":0.8,\"a\":1}}},"
            + "{\"rarity\":1,\"colors\":{\"background\":{\"r\":0.3,\"g\":0.5,\"b\":1,\"a\":1}}},"
            + "{\"rarity\":2,\"colors\":{\"background\":{\"r\":0.6,\"g\":0.3,\"b\":0.9,\"a\":1}}},"
            + "{\"rarity\":3,\"colors\":{\"background\":{\"r\":1,\"g\":0.8,\"b\":0.2,\"a\":1}}}]}";

        /// <summary>
        /// This runs after Create has added the GenericTabs component and stored it in the app's
        /// tabs field. The tab wiring below reads that field back.
        /// </summary>
        static partial void BuildGachaViews(SushiGachaApp app)
        {
            var list = View<RecipeListView>(app);
            var scrollView = Widget<DynamicScrollView>(list, "ScrollView");
            // The factory sits on the scroll view's own object and is given the row template to
            // copy.
            var factory = scrollView.gameObject.AddComponent<DSVDefaultItemFactory>();
            var item = Widget<GUIRecipeListItem>(list, "RecipeItemTemplate");
            // Hidden so the template row itself never shows in the list.
            item.gameObject.SetActive(false);
            // The row's button and background image sit on the template object itself, and its
            // name label is a child named Name. GUIRecipeListItem.Fill writes to all three.
            EngineHost.SetField(item, "button", item.gameObject.AddComponent<Button>());
            EngineHost.SetField(item, "background", item.gameObject.AddComponent<Image>());
            EngineHost.SetField(item, "nameLabel", Widget<AutoLocalizedTextMeshProUGUI>(item, "Name"));
            EngineHost.SetField(factory, "template", item);
            EngineHost.SetField(list, "recipesScrollView", scrollView);
            EngineHost.SetField(list, "recipesFactory", factory);
            // FromJsonOverwrite changes only the fields named in the JSON, so the references set
            // just above are kept.
            JsonUtility.FromJsonOverwrite(RARITY_COLORS, list);

            var shop = View<PointsShopView>(app);
            var money = Widget<GUIResourceCount>(shop, "OwnedMoney");
            EngineHost.SetField(money, "countLabel", Widget<TextMeshProUGUI>(money, "Count"));
            EngineHost.SetField(money, "animator", money.gameObject.AddComponent<Animator>());
            EngineHost.SetField(shop, "ownedMoneyCount", money);
            // These child objects are named after the fields they fill. The next three use
            // ExtendableButton instead of Button.
            foreach (var field in new[] { "buyBigButton", "buyMediumButton", "buySmallButton", "minButton", "maxButton" })
            {
                EngineHost.SetField(shop, field, Widget<Button>(shop, field));
            }

            foreach (var field in new[] { "plusButton", "minusButton", "confirmBuyButton" })
            {
                EngineHost.SetField(shop, field, Widget<ExtendableButton>(shop, field));
            }

            EngineHost.SetField(shop, "stagedPointsText", Widget<TextMeshProUGUI>(shop, "StagedPoints"));
            EngineHost.SetField(shop, "currentPriceText", Widget<TextMeshProUGUI>(shop, "CurrentPrice"));

            // The owned points sit in a pill-shaped bar sized around the label's preferred height.
            var bar = Widget<RoundedLayoutGroup>(shop, "OwnedPointsBar");
            ((RectTransform) bar.transform).sizeDelta = new Vector2(300f, 80f);
            var points = Widget<TextMeshProUGUI>(bar, "OwnedPoints");
            points.gameObject.AddComponent<LayoutElement>().preferredHeight = 50f;
            EngineHost.SetField(shop, "ownedPointsText", points);
            // The label becomes the bar's content object. The two caps and the middle image are
            // its other parts, and all of them are children of the bar.
            EngineHost.SetField(bar, "contentObject", points.rectTransform);
            EngineHost.SetField(bar, "sides", new[] { Widget<Image>(bar, "LeftCap").rectTransform, Widget<Image>(bar, "RightCap").rectTransform });
            EngineHost.SetField(bar, "middle", Widget<Image>(bar, "Middle").rectTransform);
            // minHeight matches the 80 given to sizeDelta above, so the bar starts at its minimum
            // height.
            EngineHost.SetField(bar, "minHeight", 80f);
            EngineHost.SetField(bar, "heightOffset", 20f);

            // Tab order follows the views: the recipe list, then the shop, whose button shows once
            // the shop is unlocked.
            var tabs = EngineHost.GetField<GenericTabs>(app, "tabs");
            // The shop tab is kept in a variable because the same button both joins tabButtons and
            // carries the badge.
            var shopTab = Widget<Button>(tabs, "ShopTab");
            EngineHost.SetField(tabs, "tabButtons", new List<Button> { Widget<Button>(tabs, "RecipesTab"), shopTab });
            // The badge controller lives on the tabs object. It is pointed at the shop button and
            // at that button's Badge image.
            var badge = tabs.gameObject.AddComponent<ShopUnlockedBadgeController>();
            EngineHost.SetField(badge, "buttonGameObject", shopTab.gameObject);
            EngineHost.SetField(badge, "badgeGameObject", Widget<Image>(shopTab, "Badge").gameObject);
            // The gacha app owns both views, and View creates each one inactive.
            EngineHost.SetField(app, "views", new List<MobileAppView> { list, shop });
        }

        static partial void BuildRecipesViews(SushiRecipesApp app)
        {
            // RecipeDetailsView.Show finds this view through the phone and opens its app, so the
            // recipes app holds it as its only view.
            var details = View<RecipeDetailsView>(app);
            EngineHost.SetField(details, "nameLabel", Widget<AutoLocalizedTextMeshProUGUI>(details, "Name"));
            EngineHost.SetField(details, "iconImage", Widget<Image>(details, "Icon"));
            // InitView adds the view's Return listener to this button.
            EngineHost.SetField(details, "returnButton", Widget<Button>(details, "Return"));
            EngineHost.SetField(app, "views", new List<MobileAppView> { details });
        }

        /// <summary>
        /// Child parents the new object with worldPositionStays false. The RectTransform is added
        /// before T so the component lands on a UI transform rather than a plain Transform.
        /// </summary>
        private static T Widget<T>(Component parent, string name) where T : Component
        {
            GameObject widget = Child(parent.gameObject, name);
            widget.AddComponent<RectTransform>();
            return widget.AddComponent<T>();
        }

        /// <summary>
        /// Each view's object is named after its type and starts inactive, for the app to show.
        /// </summary>
        private static T View<T>(MobileApp app) where T : MobileAppView
        {
            var view = Widget<T>(app, typeof(T).Name);
            view.gameObject.SetActive(false);
            return view;
        }
    }
}
