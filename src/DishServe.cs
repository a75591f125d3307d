/*
 * The record of served dishes: the result of each served order, by order id, and of each regular
 * dish, by dish id, with the events that announce them.
 */
using System;
using System.Collections.Generic;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi
{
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

        public string GetDishLocId() => GetMatchedRecipe()?.RecipeNameLocId ?? GUI.DaySummary.GUISushiDaySummaryDishView.CUSTOM_SET;

        public Sprite GetDishSprite() => GetMatchedRecipe()?.SmallIcon;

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
        private readonly Dictionary<int, OrderDishServeResult> orderResults = new Dictionary<int, OrderDishServeResult>();
        private readonly Dictionary<int, RegularDishServeResult> regularResults = new Dictionary<int, RegularDishServeResult>();
        private int nextRegularDishId = 1;

        public event Action<OrderDishServeResult> OrderDishServed;
        public event Action<RegularDishServeResult> RegularDishServed;

        public int NextRegularDishId() => nextRegularDishId++;

        public bool TryFindOrderDishServeResult(int orderId, out OrderDishServeResult result) => orderResults.TryGetValue(orderId, out result);

        public bool TryFindRegularDishServeResult(int dishId, out RegularDishServeResult result) => regularResults.TryGetValue(dishId, out result);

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
    }
}
