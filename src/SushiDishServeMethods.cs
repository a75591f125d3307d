/*
 * Serving a dish: the plates on a checkout slot are evaluated against the sushi recipes, the
 * player is paid their money and experience, the result is recorded for the day, and the plates
 * leave the slot.
 */
using System.Collections.Generic;
using System.Linq;
using Sushi.Configuration;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi
{
    public static class SushiDishServeMethods
    {
        /// <summary>
        /// Serves the dish on the slot for an active order, matched against the order's recipes;
        /// the order becomes Served.
        /// </summary>
        public static bool TryServeOrderDish(int orderId, SushiCheckoutSlot checkoutSlot, out OrderDishServeResult result)
        {
            result = null;
            var service = Game.CurrentSushiGameService;
            if (!service.Orders.TryGetOrderData(orderId, out var order) || order.State != SushiOrderState.Active
                || !TryServe(checkoutSlot, order.Set.RecipeIds.Select(Game.Configurations.Sushi.Recipes.GetSushiRecipe), true,
                    out var evaluation, out int exp, out float money))
            {
                return false;
            }

            result = new OrderDishServeResult(orderId, evaluation, exp, money);
            service.Orders.SetState(orderId, SushiOrderState.Served);
            service.DataArchive.CurrentDayData.Dishes.OrderIds.Add(orderId);
            service.DishServe.RecordOrderDish(result);
            return true;
        }

        /// <summary>
        /// Serves the dish on the slot to a regular customer, matched against every recipe.
        /// </summary>
        public static bool TryServeRegularDish(SushiCheckoutSlot checkoutSlot, out RegularDishServeResult result)
        {
            result = null;
            var service = Game.CurrentSushiGameService;
            if (!TryServe(checkoutSlot, Game.Configurations.Sushi.Recipes.SushiRecipes, false, out var evaluation, out int exp, out float money))
            {
                return false;
            }

            result = new RegularDishServeResult(service.DishServe.NextRegularDishId(), evaluation, exp, money);
            service.DataArchive.CurrentDayData.Dishes.RegularDishIds.Add(result.DishId);
            service.DishServe.RecordRegularDish(result);
            return true;
        }

        /// <summary>
        /// The sushi pieces on the slot's plates are the dish, but for addons, which only add their
        /// money; a slot without a piece serves nothing. A piece scores the share of its checks
        /// that passed, 0 without a recipe, and the dish the mean of its pieces, where an order's
        /// recipe matches one piece at most and a recipe left without one counts as a piece
        /// scored 0. Pieces with a recipe are rewarded; the player is paid and the plates go.
        /// </summary>
        private static bool TryServe(SushiCheckoutSlot slot, IEnumerable<SushiRecipe> recipes, bool isOrder,
            out DishEvaluationData evaluation, out int exp, out float money)
        {
            var config = Game.Configurations.Sushi.DishEvaluation.ConfigData;
            var plates = slot.SlotSpawnPoints.Where(x => x.spawn is SushiPlateContainer plate && plate != null).ToList();
            var parts = plates.SelectMany(x => ((Container) x.spawn).Parts).OfType<SushiProductPart>().ToList();
            var elements = parts.FindAll(x => !config.TryGetAddonType(x.ID, out _));
            evaluation = null;
            exp = 0;
            money = 0f;
            if (elements.Count == 0)
            {
                return false;
            }

            var candidates = recipes.ToList();
            int count = isOrder ? Mathf.Max(elements.Count, candidates.Count) : elements.Count;
            var e = config.ExpRewards;
            var m = config.MoneyRewards;
            var dataCollection = new List<DishElementEvaluationData>();
            float score = 0f;
            float expSum = 0f;
            foreach (var element in elements)
            {
                var data = Evaluate(element, candidates, config, out SushiRecipe recipe);
                var requirements = data.ElementRequirements;
                dataCollection.Add(data);
                score += 1f - (float) CountFlags(requirements.failedRequirements) / CountFlags(requirements.checkedRequirements);
                if (recipe == null)
                {
                    continue;
                }

                if (isOrder)
                {
                    candidates.Remove(recipe);
                }

                e.TryGetRewardByMakiSize(recipe.MakiSize, out float makiExp);
                m.TryGetRewardByMakiSize(recipe.MakiSize, out float makiMoney);
                expSum += GetReward(data, recipe, e.SashimiBaseReward, e.NigiriBaseReward, e.NigiriWasabiReward, makiExp, e.MakiWithTempuraProductReward,
                    e.MakiThermalProcessedProductReward, e.NigiriCheckingMistakesInArt, e.MakiCheckingMistakesInArt, e.NigiriMistakeInArtRewardPenalty, e.MakiMistakeInArtRewardPenalty);
                money += GetReward(data, recipe, m.SashimiBaseReward, m.NigiriBaseReward, m.NigiriWasabiReward, makiMoney, m.MakiWithTempuraProductReward,
                    m.MakiThermalProcessedProductReward, m.NigiriCheckingMistakesInArt, m.MakiCheckingMistakesInArt, m.NigiriMistakeInArtRewardPenalty, m.MakiMistakeInArtRewardPenalty);
            }

            money += parts.Sum(x => config.TryGetAddonType(x.ID, out var addon) && m.TryGetRewardByAddonType(addon, out float reward) ? reward : 0f);
            evaluation = new DishEvaluationData(score / count, dataCollection);
            exp = Mathf.RoundToInt(expSum);
            PlayerStats.Me.ChangeCash(money, PlayerStats.CashType.DISHES);
            Game.CurrentSushiGameService.PlayerStats.AddExperience(exp);
            foreach (var spawnPoint in plates)
            {
                var plate = spawnPoint.spawn;
                spawnPoint.UnregisterMovable();
                Object.Destroy(plate.gameObject);
            }

            return true;
        }

        /// <summary>
        /// The piece matches the recipe of its type made of its products, wasabi aside. With a
        /// recipe, each product's grams are checked against its range, and a nigiri or maki gets
        /// the art checks that the rewards look for.
        /// </summary>
        private static DishElementEvaluationData Evaluate(ISushiDishElement element, List<SushiRecipe> recipes,
            SushiDishEvaluationConfigurationData config, out SushiRecipe recipe)
        {
            var productIds = new List<int>();
            element.GetAllProductIds(productIds);
            productIds.Remove(Game.Configurations.Sushi.Common.WasabiData.WasabiBlobProductId);
            recipe = recipes.Find(x => x.RecipeType == element.RecipeType && x.Products.Count == productIds.Count
                && x.Products.All(p => productIds.Contains(p.ProductId)));
            var data = new DishElementEvaluationData(element, recipe?.RecipeId);
            var requirements = data.ElementRequirements;
            requirements.SetChecked(RequirementType.Recipe, recipe != null);
            if (recipe == null)
            {
                return data;
            }

            foreach (var product in recipe.Products)
            {
                float mass = element.GetProductMass(product.ProductId);
                bool passed = mass >= product.MinMass && mass <= product.MaxMass;
                (data.ProductRequirements[product.ProductId] = new RequirementsData()).SetChecked(RequirementType.ProductQuantity, passed);
                requirements.SetChecked(RequirementType.ProductQuantity, passed);
            }

            var art = GetArtChecks(recipe.RecipeType, config.ExpRewards.NigiriCheckingMistakesInArt | config.MoneyRewards.NigiriCheckingMistakesInArt,
                config.ExpRewards.MakiCheckingMistakesInArt | config.MoneyRewards.MakiCheckingMistakesInArt);
            requirements.checkedRequirements |= art;
            requirements.failedRequirements |= art & element.ArtMistakes;
            return data;
        }

        /// <summary>
        /// One reward configuration's reward for a piece with a recipe: the sashimi base, the
        /// nigiri base with its wasabi bonus, or the maki size reward with its tempura and
        /// thermally processed product bonuses; less the art penalty when one of the art
        /// requirements that configuration checks for was checked and failed.
        /// </summary>
        private static float GetReward(DishElementEvaluationData data, SushiRecipe recipe, float sashimi, float nigiri, float wasabi, float maki,
            float tempura, float thermal, RequirementType nigiriArt, RequirementType makiArt, float nigiriPenalty, float makiPenalty)
        {
            var element = data.DishElement;
            bool isNigiri = recipe.RecipeType == SushiRecipe.Type.Nigiri;
            float reward = recipe.RecipeType == SushiRecipe.Type.Sashimi ? sashimi
                : isNigiri ? nigiri + (element.GetProductMass(Game.Configurations.Sushi.Common.WasabiData.WasabiBlobProductId) > 0f ? wasabi : 0f)
                : maki + (element.HasIngredient(x => x.tempura) ? tempura : 0f) + (element.HasIngredient(x => x.cookedLevel > 0f) ? thermal : 0f);
            bool artMistake = (data.ElementRequirements.failedRequirements & GetArtChecks(recipe.RecipeType, nigiriArt, makiArt)) != 0;
            return artMistake ? reward - (isNigiri ? nigiriPenalty : makiPenalty) : reward;
        }

        private static RequirementType GetArtChecks(SushiRecipe.Type type, RequirementType nigiri, RequirementType maki)
        {
            return type == SushiRecipe.Type.Nigiri ? nigiri : type == SushiRecipe.Type.Maki ? maki : RequirementType.None;
        }

        private static int CountFlags(RequirementType flags) => System.Numerics.BitOperations.PopCount((uint) flags);
    }
}
