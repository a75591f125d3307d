/*
 * The example's day summary, a canvas of the kitchen: the hidden main view with the day and its
 * money, the served dishes list (an inactive row template), the dish view (basic info with its
 * rating records, element list, single and multi element product lists, each with an inactive
 * template) and the finish button, and the finish popup, which hides itself after a choice.
 */
using System.Linq;
using CS.GUI;
using Sushi.GUI;
using Sushi.GUI.DaySummary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public GUISushiDaySummaryCanvas DaySummary { get; private set; }
        public GUISushiDaySummaryMainView DaySummaryView { get; private set; }
        public GUISushiDaySummaryDishView DishView { get; private set; }
        public GUISushiDaySummaryFinishPopup FinishPopup { get; private set; }

        partial void BuildDaySummary()
        {
            // The canvas hangs under the kitchen root; the main view, dish view, finish popup and
            // every template start inactive, while the other parts start active.
            DaySummary = Ui<GUISushiDaySummaryCanvas>("DaySummaryCanvas", Root.transform);
            DaySummaryView = Ui<GUISushiDaySummaryMainView>("MainView", DaySummary, false);
            var commonInfo = Ui<GUISushiDaySummaryCommonInfo>("CommonInfo", DaySummaryView);
            var moneyInfo = Ui<GUISushiDaySummaryMoneyInfo>("MoneyInfo", commonInfo);
            // Children makes one child per field name, named as the field and wired to it, so
            // commonInfo gets a dayLabel child and moneyInfo gets four labels.
            Children<TextMeshProUGUI>(commonInfo, "dayLabel");
            Children<TextMeshProUGUI>(moneyInfo, "specialCustomerProfitLabel", "regularCustomerProfitLabel", "expensesLabel", "profitLabel");
            // Money labels use white by default and red for negative values.
            Wire(moneyInfo, "moneyDefaultLabelColor", Color.white);
            Wire(moneyInfo, "moneyNegativeLabelColor", Color.red);
            Wire(commonInfo, "moneyInfo", moneyInfo);

            var dishList = Ui<GUISushiDaySummaryDishList>("DishList", DaySummaryView);
            var rows = Ui<Transform>("Rows", dishList);
            // The row template stays inactive under Rows, the same transform WirePanel gives as
            // the panel's parent.
            var row = Ui<GUISushiDaySummaryDishControl>("RowTemplate", rows, false);
            // The select button lives on the row's own object, not on a child.
            Wire(row, "selectButton", row.gameObject.AddComponent<Button>());
            Children<AutoLocalizedTextMeshProUGUI>(row, "nameLabel", "customerTypeLabel");
            Wire(row, "selectedMarker", Ui<Transform>("Selected", row).gameObject);
            WirePanel(dishList, row, rows);
            Wire(dishList, "headerObject", Ui<Transform>("Header", dishList).gameObject);
            DishView = Ui<GUISushiDaySummaryDishView>("DishView", DaySummaryView, false);
            Wire(dishList, "dishView", DishView);

            var basicInfo = Ui<GUISushiDishBasicInfo>("BasicInfo", DishView);
            Children<AutoLocalizedTextMeshProUGUI>(basicInfo, "headerLabel", "customerTypeLabel");
            Children<TextMeshProUGUI>(basicInfo, "expRewardLabel", "durationLabel", "moneyRewardLabel");
            Children<Image>(basicInfo, "iconImage");
            var rating = Ui<GUISushiDishRatingControl>("Rating", basicInfo);
            Children<Image>(rating, "image");
            Children<AutoLocalizedTextMeshProUGUI>(rating, "label");
            // Each tuple becomes one JSON record, the doubled braces being literal ones; (2, good,
            // r and g) gives dishRating 2, ratingSprite rating_good, ratingColor r 1, g 1, a 1 and
            // ratingLocId DLC_Sushi_rating_good. Colour channels left out stay at zero, and no
            // record is made for rating 1.
            var records = new[] { (0, "bad", "\"r\":1"), (2, "good", "\"r\":1,\"g\":1"), (3, "great", "\"g\":1") }.Select(x =>
                $"{{\"dishRating\":{x.Item1},\"ratingSprite\":\"rating_{x.Item2}\",\"ratingColor\":{{{x.Item3},\"a\":1}},\"ratingLocId\":\"DLC_Sushi_rating_{x.Item2}\"}}");
            // FromJsonOverwrite fills the records list on the existing rating component, leaving
            // any field the JSON does not name as it was.
            JsonUtility.FromJsonOverwrite($"{{\"records\":[{string.Join(",", records)}]}}", rating);
            Wire(basicInfo, "ratingControl", rating);

            var elementList = Ui<GUISushiDishElementList>("ElementList", DishView);
            var elements = Ui<Transform>("Elements", elementList);
            var element = Ui<GUISushiDishElementControl>("ElementTemplate", elements, false);
            Children<Image>(element, "iconImage");
            // Elements select through an ExtendableButton on their own object, unlike dish rows,
            // which use a plain Button.
            Wire(element, "selectButton", element.gameObject.AddComponent<ExtendableButton>());
            WirePanel(elementList, element, elements);
            // The Elements container is both the panel's spawn parent and the object the list
            // treats as visible.
            Wire(elementList, "visibleParent", elements.gameObject);

            Wire(DishView, "dishBasicInfo", basicInfo);
            Wire(DishView, "elementList", elementList);
            // ProductList, a local function below, builds each list under DishView with its own
            // template.
            Wire(DishView, "singleElementProductsList", ProductList("SingleElementProducts"));
            Wire(DishView, "multiElementsProductsList", ProductList("MultiElementsProducts"));
            Children<AutoLocalizedTextMeshProUGUI>(DishView, "selectedElementNameLabel");
            Children<Button>(DishView, "hideButton");

            Wire(DaySummaryView, "commonInfo", commonInfo);
            Wire(DaySummaryView, "dishList", dishList);
            Wire(DaySummary, "mainView", DaySummaryView);
            // The finish button sits inside the main view but is wired to the canvas, as are the
            // main view and the popup.
            Wire(DaySummary, "finishButton", Ui<Button>("FinishButton", DaySummaryView));
            FinishPopup = Ui<GUISushiDaySummaryFinishPopup>("FinishPopup", DaySummary, false);
            Children<Button>(FinishPopup, "confirmButton", "cancelButton");
            Wire(FinishPopup, "autoHide", true);
            Wire(DaySummary, "finishPopup", FinishPopup);

            // A product list under the dish view whose own object is what Show and Hide toggle, so
            // that Init, which activates it, spawns its rows awake before filling them.
            GUISushiDishProductList ProductList(string name)
            {
                var list = Ui<GUISushiDishProductList>(name, DishView);
                // The product template is an inactive child of the list itself, and the list's own
                // transform is its panel parent, so spawned rows sit beside it.
                var product = Ui<GUISushiDishProductControl>("ProductTemplate", list, false);
                Children<AutoLocalizedTextMeshProUGUI>(product, "productNameLabel");
                Children<TextMeshProUGUI>(product, "massLabel");
                Children<Image>(product, "productIconImage");
                // Each kind adds a parent object with a Label child under it, wired as
                // passedRequirementsParent and passedRequirementsLabel, then as the failed pair.
                foreach (string kind in new[] { "passed", "failed" })
                {
                    var parent = Ui<Transform>(kind + "RequirementsParent", product);
                    Wire(product, kind + "RequirementsParent", parent.gameObject);
                    Wire(product, kind + "RequirementsLabel", Ui<TextMeshProUGUI>("Label", parent));
                }

                Wire(product, "goodColor", Color.green);
                Wire(product, "badColor", Color.red);
                WirePanel(list, product, list.transform);
                Wire(list, "visibleParent", list.gameObject);
                return list;
            }

            T Ui<T>(string name, Component parent, bool active = true) where T : Component
            {
                // UI parts have no collider and start at the origin; SetActive then applies the
                // requested state, but a child marked active still stays asleep while an ancestor
                // is inactive.
                var component = Add<T>(name, Vector3.zero, parent.transform, false);
                component.gameObject.SetActive(active);
                return component;
            }

            // A child for each field, named by it and wired to it.
            void Children<T>(Component owner, params string[] fields) where T : Component
            {
                foreach (string field in fields)
                {
                    Wire(owner, field, Ui<T>(field, owner));
                }
            }

            // The owner's serialized content panel, as scene loading creates it, spawning its
            // elements from the template under the parent.
            void WirePanel(Component owner, Component template, Transform parent)
            {
                // Overwriting with an empty contentPanel makes JsonUtility create the panel object
                // now, so GetField can return it and its three fields can be queued for wiring
                // against that same instance.
                JsonUtility.FromJsonOverwrite("{\"contentPanel\":{}}", owner);
                object panel = EngineHost.GetField<object>(owner, "contentPanel");
                Wire(panel, "parentBehaviour", owner);
                Wire(panel, "template", template);
                Wire(panel, "parent", parent);
            }
        }
    }
}
