/*
 * Drives the example kitchen's checkout to test dish serving end to end. A served plate is scored
 * element by element against recipes, rated through the configured thresholds, paid in experience
 * and money, recorded for the day and removed from its slot. Tests either click through the
 * kitchen as a player would, or build plates with the Piece and PutPlate helpers and call the
 * static serve methods directly. Regular dishes go to regular checkout slots. Order dishes go to
 * special slots, where the order must exist and be Active before a plate can be served against it.
 */
using System.Linq;
using Sushi.Configuration;
using Sushi.DishEvaluation;
using Sushi.Example;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    public class ServingTests : KitchenTest
    {
        [Fact]
        public void APlateWithANigiriAndAWrongPieceServedAtARegularSlotIsRatedPaidAndRecorded()
        {
            Kitchen kitchen = StartKitchen();
            var service = Game.CurrentSushiGameService;
            var slot = kitchen.CheckoutStand.RegularCheckoutSlots[0];
            float cash = PlayerStats.Me.Cash;
            RegularDishServeResult served = null;
            // The handler keeps the result object the serve event hands out, so the later asserts,
            // the TryFind lookup among them, check the very instance the service stored.
            service.DishServe.RegularDishServed += x => served = x;

            // The clicks pick up the empty plate and set it on the slot's first spawn point. They
            // then carry the ready nigiri, and then a piece from the rice source, onto it, so the
            // plate ends with two parts.
            kitchen.Click(kitchen.Plate);
            kitchen.Click(slot.SlotSpawnPoints[0]);
            kitchen.Click(kitchen.ReadyNigiri);
            kitchen.Click(kitchen.Plate);
            kitchen.Click(kitchen.RiceSource);
            kitchen.Click(kitchen.Plate);
            Assert.Equal(2, kitchen.Plate.Parts.Count);
            // Clicking the flag serves the plate on this regular slot; served stays null unless
            // the serve event fired.
            kitchen.Click(slot.Flag);

            Assert.NotNull(served);
            // Two elements with one matched recipe give 0.5, which the data-file thresholds rate
            // Good.
            Assert.Equal(0.5f, served.DishEvaluationData.Score);
            Assert.Equal(DishRating.Good, Game.Configurations.Sushi.DishEvaluation.ConfigData.GetCustomerRating(served.DishEvaluationData.Score));
            var elements = served.DishEvaluationData.ElementEvaluationDataCollection;
            // Element 0 is the nigiri matched to recipe 1, with its 6041 quantity checked. Element
            // 1, the piece from the rice source, failed the recipe requirement.
            Assert.Equal(1, elements[0].MatchedRecipeId);
            Assert.True(elements[0].ProductRequirements[6041].RequirementWasChecked(RequirementType.ProductQuantity));
            Assert.False(elements[1].HasMatchedRecipe);
            Assert.True(elements[1].ElementRequirements.RequirementCheckFailed(RequirementType.Recipe));
            Assert.Equal("DLC_Sushi_recipe_salmonNigiri", served.GetDishLocId());
            Assert.Equal((10, 12f), (served.ExpReward, served.MoneyReward));
            // On a fresh kitchen, cash grows by exactly the money reward, and the accumulated
            // experience and the day's income equal this one dish's rewards.
            Assert.Equal(cash + 12f, PlayerStats.Me.Cash);
            Assert.Equal(10, service.PlayerStats.AccumulatedExp);
            var day = service.DataArchive.CurrentDayData;
            Assert.Equal(new[] { served.DishId }, day.Dishes.RegularDishIds);
            Assert.Equal(12f, day.Money.Income);
            Assert.True(service.DishServe.TryFindRegularDishServeResult(served.DishId, out var found) && found == served);
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null would
            // not see; the plate is gone and its spawn point is cleared.
            Assert.True(kitchen.Plate == null);
            Assert.Null(slot.SlotSpawnPoints[0].spawn);
        }

        [Fact]
        public void EachRewardRuleAddsItsExperienceAndMoney()
        {
            Kitchen kitchen = StartKitchen();
            // Ingredient stats for the pieces below, with quantities in grams as Piece takes them.
            var salmon = new ProductPartStats { productID = 6041, quantity = 15f };
            var wasabi = new ProductPartStats { productID = 6027, quantity = 5f };

            // A salmon sashimi with a separate wasabi piece yields a single element, so the wasabi
            // is not scored as an unmatched element of its own.
            var sashimiWithWasabiAddon = Serve(kitchen, Piece(6041, 20f), Piece(6027, 5f));
            Assert.Equal((5, 7f), (sashimiWithWasabiAddon.ExpReward, sashimiWithWasabiAddon.MoneyReward));
            Assert.Single(sashimiWithWasabiAddon.DishEvaluationData.ElementEvaluationDataCollection);

            var nigiri = Piece(6001, 20f, SushiRecipe.Type.Nigiri, salmon, wasabi);
            // The shape mistake is the only flaw set on this nigiri, and the score drops to 0.75.
            nigiri.ArtMistakes = RequirementType.Shape;
            var nigiriResult = Serve(kitchen, nigiri);
            Assert.Equal((9, 11f), (nigiriResult.ExpReward, nigiriResult.MoneyReward));
            Assert.Equal(0.75f, nigiriResult.DishEvaluationData.Score);

            // This tempura maki and the cooked maki below share the 40 g rice base and differ only
            // in the tempura flag versus cookedLevel plus a placement mistake, giving 16/17
            // against 11/13.
            var tempuraMaki = Serve(kitchen, Piece(6001, 40f, SushiRecipe.Type.Maki, new ProductPartStats { productID = 6041, quantity = 15f, tempura = true }));
            Assert.Equal((16, 17f), (tempuraMaki.ExpReward, tempuraMaki.MoneyReward));

            var cookedMaki = Piece(6001, 40f, SushiRecipe.Type.Maki, new ProductPartStats { productID = 6041, quantity = 15f, cookedLevel = 1f });
            cookedMaki.ArtMistakes = RequirementType.Placement;
            var cookedResult = Serve(kitchen, cookedMaki);
            Assert.Equal((11, 13f), (cookedResult.ExpReward, cookedResult.MoneyReward));

            // 40 g of salmon as sashimi scores only 0.5 and earns 6 money, one less than the 20 g
            // sashimi with wasabi at the same 5 experience.
            var tooMuchSalmon = Serve(kitchen, Piece(6041, 40f));
            Assert.Equal((5, 6f), (tooMuchSalmon.ExpReward, tooMuchSalmon.MoneyReward));
            Assert.Equal(0.5f, tooMuchSalmon.DishEvaluationData.Score);
        }

        [Fact]
        public void TheRatingIsTheHighestThresholdTheScoreReaches()
        {
            // The thresholds are listed out of order in the JSON, so the asserts show the rating
            // is chosen by value, not by list position.
            var config = JsonUtility.FromJson<SushiDishEvaluationConfigurationData>(
                "{\"ratingThresholds\":[{\"key\":3,\"value\":0.8},{\"key\":1,\"value\":0.2},{\"key\":2,\"value\":0.5}]}");

            // 0.1 is below every threshold and gives Bad. 0.5 equals the 0.5 threshold and already
            // counts, so thresholds are inclusive. 0.79 stays Good, just under 0.8.
            Assert.Equal(DishRating.Bad, config.GetCustomerRating(0.1f));
            Assert.Equal(DishRating.Good, config.GetCustomerRating(0.5f));
            Assert.Equal(DishRating.Good, config.GetCustomerRating(0.79f));
            Assert.Equal(DishRating.Great, config.GetCustomerRating(1f));
        }

        [Fact]
        public void AnActiveOrderIsServedOnceAgainstItsOwnRecipes()
        {
            Kitchen kitchen = StartKitchen();
            var orders = Game.CurrentSushiGameService.Orders;
            var slot = kitchen.CheckoutStand.SpecialCheckoutSlots[0];
            // The order asks for recipe 1 once and recipe 2 three times, and lasts 60 seconds.
            int orderId = orders.CreateOrder(JsonUtility.FromJson<SushiOrderSet>("{\"recipeIds\":[1,2,2,2]}"), 60f);

            // A new order is not Active, and even an Active order still fails while its slot holds
            // no plate.
            Assert.False(SushiDishServeMethods.TryServeOrderDish(orderId, slot, out _));
            orders.SetState(orderId, SushiOrderState.Active);
            Assert.False(SushiDishServeMethods.TryServeOrderDish(orderId, slot, out _));
            var salmon = new ProductPartStats { productID = 6041, quantity = 20f };
            // Two identical salmon nigiri and one 6051 sashimi make three elements.
            var plate = PutPlate(slot, Piece(6001, 20f, SushiRecipe.Type.Nigiri, salmon), Piece(6001, 20f, SushiRecipe.Type.Nigiri, salmon), Piece(6051, 15f));
            Assert.True(SushiDishServeMethods.TryServeOrderDish(orderId, slot, out var result));

            // The recipe matches one nigiri only, tuna is no recipe of the order, and the missing
            // sashimi counts too: 1 of 4.
            Assert.Equal(0.25f, result.DishEvaluationData.Score);
            Assert.Equal(new[] { true, false, false }, result.DishEvaluationData.ElementEvaluationDataCollection.Select(x => x.HasMatchedRecipe));
            // Serving moves the order to Served, archives its id for the day and makes the result
            // findable by order id.
            Assert.True(orders.TryGetOrderState(orderId, out var state) && state == SushiOrderState.Served);
            Assert.Equal(new[] { orderId }, Game.CurrentSushiGameService.DataArchive.CurrentDayData.Dishes.OrderIds);
            Assert.True(Game.CurrentSushiGameService.DishServe.TryFindOrderDishServeResult(orderId, out var found) && found == result);
            Assert.True(plate == null);

            PutPlate(slot, Piece(6041, 20f));
            // A fresh plate on the same slot cannot be served to this order again once it is
            // Served.
            Assert.False(SushiDishServeMethods.TryServeOrderDish(orderId, slot, out _));
        }

        [Fact]
        public void ASlotWithoutADishServesNothing()
        {
            Kitchen kitchen = StartKitchen();
            var slot = kitchen.CheckoutStand.RegularCheckoutSlots[1];
            float cash = PlayerStats.Me.Cash;

            // The first flag click finds an empty slot; the second finds a plate holding only a
            // wasabi piece. Neither pays, records a dish or takes the plate.
            kitchen.Click(slot.Flag);
            var plate = PutPlate(slot, Piece(6027, 5f));
            kitchen.Click(slot.Flag);

            Assert.Equal(cash, PlayerStats.Me.Cash);
            Assert.Empty(Game.CurrentSushiGameService.DataArchive.CurrentDayData.Dishes.RegularDishIds);
            Assert.Same(plate, slot.SlotSpawnPoints[0].spawn);
        }

        /// <summary>
        /// Builds a loose part with its own physics controller, which PutPlate needs to attach it.
        /// The part's stats carry the product id and gram amount, and the recipe type defaults to
        /// Sashimi. Any ingredient stats are added on top, as a nigiri or maki carries its topping
        /// on rice.
        /// </summary>
        internal static SushiProductPart Piece(int id, float grams, SushiRecipe.Type type = SushiRecipe.Type.Sashimi, params ProductPartStats[] ingredients)
        {
            var part = new GameObject("Piece").AddComponent<SushiProductPart>();
            part.gameObject.AddComponent<PhysicsController>();
            part.stats = new ProductPartStats { productID = id, quantity = grams };
            part.RecipeType = type;
            foreach (var ingredient in ingredients)
            {
                part.AddIngredient(ingredient);
            }

            return part;
        }

        /// <summary>
        /// Registers a new plate on the slot's first spawn point without the click path, then
        /// attaches each part through the plate's containment trigger.
        /// </summary>
        internal static SushiPlateContainer PutPlate(SushiCheckoutSlot slot, params SushiProductPart[] parts)
        {
            var plate = new GameObject("Plate").AddComponent<SushiPlateContainer>();
            slot.SlotSpawnPoints[0].RegisterMovable(plate, false, false);
            foreach (var part in parts)
            {
                plate.ContainsTrigger.Attach(part.PhysicsController, null, null);
            }

            return plate;
        }

        /// <summary>
        /// Puts the parts on regular slot 1 and serves them through TryServeRegularDish, failing
        /// the test if the serve is refused.
        /// </summary>
        private static RegularDishServeResult Serve(Kitchen kitchen, params SushiProductPart[] parts)
        {
            var slot = kitchen.CheckoutStand.RegularCheckoutSlots[1];
            PutPlate(slot, parts);
            Assert.True(SushiDishServeMethods.TryServeRegularDish(slot, out var result));
            return result;
        }
    }
}
