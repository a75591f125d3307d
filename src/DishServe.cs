/*
 * The record of served dishes: the result of each served order, by order id, and of each regular
 * dish, by dish id, with the events that announce them. The day's save keeps the results, each
 * served piece as its serialized fields, made again as an inactive piece on a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Holds what one served dish earned: its evaluation, experience and money. All three are fixed
    /// when the result is constructed.
    /// </summary>
    public abstract class DishServeResult
    {
        protected DishServeResult(DishEvaluationData dishEvaluationData, int expReward, float moneyReward)
        {
            DishEvaluationData = dishEvaluationData;
            ExpReward = expReward;
            MoneyReward = moneyReward;
        }

        public DishEvaluationData DishEvaluationData { get; }
        public int ExpReward { get; }
        public float MoneyReward { get; }
    }

    public class OrderDishServeResult : DishServeResult
    {
        public OrderDishServeResult(int orderId, DishEvaluationData dishEvaluationData, int expReward, float moneyReward)
            : base(dishEvaluationData, expReward, moneyReward)
        {
            OrderId = orderId;
        }

        public int OrderId { get; }
    }

    /// <summary>
    /// A dish served to a regular customer is named after the recipe of its first matched element,
    /// or is a custom set.
    /// </summary>
    public class RegularDishServeResult : DishServeResult
    {
        public RegularDishServeResult(int dishId, DishEvaluationData dishEvaluationData, int expReward, float moneyReward)
            : base(dishEvaluationData, expReward, moneyReward)
        {
            DishId = dishId;
        }

        public int DishId { get; }

        /// <summary>
        /// When no element matched a recipe that the configuration still knows, the name falls back
        /// to the custom-set loc id and the sprite is null.
        /// </summary>
        public string GetDishLocId() => GetMatchedRecipe()?.RecipeNameLocId ?? GUI.DaySummary.GUISushiDaySummaryDishView.CUSTOM_SET;

        public Sprite GetDishSprite() => GetMatchedRecipe()?.SmallIcon;

        /// <summary>
        /// Walks the elements in order and returns the first one whose matched recipe id is still
        /// found in the recipes configuration. An element whose matched id is missing there is
        /// skipped, and the search goes on to the next element.
        /// </summary>
        private SushiRecipe GetMatchedRecipe()
        {
            foreach (var element in DishEvaluationData.ElementEvaluationDataCollection)
            {
                if (element.HasMatchedRecipe && Game.Configurations.Sushi.Recipes.TryGetSushiRecipe(element.MatchedRecipeId, out var recipe))
                {
                    return recipe;
                }
            }

            return null;
        }
    }

    public class DishServe
    {
        /// <summary>
        /// Results are keyed by id. Recording an id again replaces the earlier result and raises
        /// the event again.
        /// </summary>
        private readonly Dictionary<int, OrderDishServeResult> orderResults = new Dictionary<int, OrderDishServeResult>();
        private readonly Dictionary<int, RegularDishServeResult> regularResults = new Dictionary<int, RegularDishServeResult>();
        /// <summary>
        /// Starts at 1, and each call hands out the current value and then increments it, giving 1,
        /// 2, 3 and so on. Load raises it past every loaded regular id: loading ids 3 and 5 leaves
        /// it at 6, so new dishes cannot overwrite loaded ones.
        /// </summary>
        private int nextRegularDishId = 1;

        public event Action<OrderDishServeResult> OrderDishServed;
        public event Action<RegularDishServeResult> RegularDishServed;

        public int NextRegularDishId() => nextRegularDishId++;

        public bool TryFindOrderDishServeResult(int orderId, out OrderDishServeResult result) => orderResults.TryGetValue(orderId, out result);

        public bool TryFindRegularDishServeResult(int dishId, out RegularDishServeResult result) => regularResults.TryGetValue(dishId, out result);

        /// <summary>
        /// The result is stored before the event is raised, so a handler can already find it
        /// through TryFindOrderDishServeResult.
        /// </summary>
        public void RecordOrderDish(OrderDishServeResult result)
        {
            orderResults[result.OrderId] = result;
            OrderDishServed?.Invoke(result);
        }

        public void RecordRegularDish(RegularDishServeResult result)
        {
            regularResults[result.DishId] = result;
            RegularDishServed?.Invoke(result);
        }

        /// <summary>
        /// Orders are listed first, then regular dishes. Each save carries an isOrder flag so that
        /// Load can put it back into the matching dictionary.
        /// </summary>
        public List<DishServeSave> Save()
        {
            return orderResults.Values.Select(x => ToSave(x, x.OrderId, true)).Concat(regularResults.Values.Select(x => ToSave(x, x.DishId, false))).ToList();
        }

        /// <summary>
        /// Adds to whatever is already recorded instead of clearing it, and raises no served
        /// events. A saved id that is already present replaces the existing result.
        /// </summary>
        public void Load(List<DishServeSave> saves)
        {
            foreach (DishServeSave save in saves)
            {
                var evaluation = new DishEvaluationData(save.score, save.elements.Select(ToElement).ToList());
                if (save.isOrder)
                {
                    orderResults[save.id] = new OrderDishServeResult(save.id, evaluation, save.exp, save.money);
                }
                else
                {
                    regularResults[save.id] = new RegularDishServeResult(save.id, evaluation, save.exp, save.money);
                    nextRegularDishId = Math.Max(nextRegularDishId, save.id + 1);
                }
            }
        }

        /// <summary>
        /// The element is saved as the JsonUtility JSON of its object, so only its serialized
        /// fields survive. Product requirements are split into parallel key and value lists,
        /// because JsonUtility does not serialize dictionaries.
        /// </summary>
        private static DishServeSave ToSave(DishServeResult result, int id, bool isOrder) => new DishServeSave
        {
            isOrder = isOrder, id = id, exp = result.ExpReward, money = result.MoneyReward, score = result.DishEvaluationData.Score,
            elements = result.DishEvaluationData.ElementEvaluationDataCollection.Select(x => new DishServeSave.ElementSave
            {
                element = JsonUtility.ToJson(x.DishElement), matchedRecipeId = x.MatchedRecipeId, requirements = x.ElementRequirements,
                productIds = x.ProductRequirements.Keys.ToList(), productRequirements = x.ProductRequirements.Values.ToList(),
            }).ToList(),
        };

        /// <summary>
        /// Each piece is rebuilt on a new GameObject that is deactivated before the
        /// SushiProductPart is added, so the piece stays hidden and its Awake does not run. A
        /// negative matched id becomes no match, the reverse of the -1 the constructor stores for
        /// none.
        /// </summary>
        private static DishElementEvaluationData ToElement(DishServeSave.ElementSave save)
        {
            var piece = new GameObject("ServedPiece");
            piece.SetActive(false);
            var element = piece.AddComponent<SushiProductPart>();
            JsonUtility.FromJsonOverwrite(save.element, element);
            var data = new DishElementEvaluationData(element, save.matchedRecipeId < 0 ? (int?) null : save.matchedRecipeId);
            // The flags are copied into the element's existing RequirementsData because
            // ElementRequirements has no setter.
            data.ElementRequirements.checkedRequirements = save.requirements.checkedRequirements;
            data.ElementRequirements.failedRequirements = save.requirements.failedRequirements;
            // Pairs the i-th saved product id with the i-th saved requirements, the same order in
            // which ToSave wrote them.
            for (int i = 0; i < save.productIds.Count; i++)
            {
                data.ProductRequirements[save.productIds[i]] = save.productRequirements[i];
            }

            return data;
        }
    }

    [Serializable]
    public class DishServeSave
    {
        public bool isOrder;
        public int id;
        public int exp;
        public float money;
        public float score;
        public List<ElementSave> elements = new List<ElementSave>();

        /// <summary>
        /// A served piece's fields, the recipe it matched (-1 for none) and the requirements
        /// checked on it and on each of its products.
        /// </summary>
        [Serializable]
        public class ElementSave
        {
            public string element;
            public int matchedRecipeId;
            public RequirementsData requirements;
            public List<int> productIds = new List<int>();
            public List<RequirementsData> productRequirements = new List<RequirementsData>();
        }
    }
}
