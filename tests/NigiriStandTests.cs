/*
 * Nigiri creation on the example's nigiri stand: a click starts the creation, the create input forms
 * nigiri into the empty slots until the rice runs out, the virtual cursor picks another blob, the
 * exit input leaves an empty stand and then shaping, bought rice put on the stand is used; and the
 * rules of the product providers.
 */
using System.Collections.Generic;
using CS.GUI;
using LanleTix;
using Sushi.Example;
using Sushi.NigiriCreation;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    public class NigiriStandTests : KitchenTest
    {
        /// <summary>
        /// This is the stand's state machine. A null CurrentState means the stand is neither
        /// creating nor shaping.
        /// </summary>
        private static FSM StandFsm(Kitchen kitchen) => EngineHost.GetField<FSM>(kitchen.NigiriStand, "fsm");

        /// <summary>
        /// The outline marks the blob that the next nigiri is taken from.
        /// </summary>
        private static bool Outlined(BlobProductPart blob) => EngineHost.GetField<bool>(blob, "outlineShown");

        private static BlobProductPart AddRiceBlob(Kitchen kitchen, float quantity, float quality)
        {
            // Adds a second rice blob 1 unit along z from the kitchen's blob, parented to the
            // stand and put on the ingredient-area layer. Product id 6001 is the one the stand's
            // rice provider serves.
            var blob = kitchen.Add<BlobProductPart>("OtherRice", kitchen.RiceBlob.transform.position + new Vector3(0f, 0f, 1f),
                kitchen.NigiriStand.transform);
            blob.gameObject.layer = Kitchen.INGREDIENT_AREA_LAYER;
            blob.stats = new ProductPartStats { productID = 6001, quantity = quantity, quality = quality };
            return blob;
        }

        private static void Create(Kitchen kitchen)
        {
            // SpecialAction is the create input, and the half second lets the nigiri form before
            // anything is checked.
            kitchen.Press("SpecialAction");
            kitchen.StepSeconds(0.5f);
        }

        [Fact]
        public void TwoNigiriFromABlobOfFortyGramsFillTwoSlotsUseUpTheBlobAndHandOverToShaping()
        {
            Kitchen kitchen = StartKitchen();
            BlobProductPart blob = kitchen.RiceBlob;
            int clicked = 0;
            kitchen.NigiriStand.Clicked += () => clicked++;

            kitchen.Click(kitchen.NigiriStand);

            // The click puts the stand in NigiriCreateState. The blob is outlined, the first
            // slot's hologram and the world-space cursor are shown, and the kitchen's own input is
            // turned off.
            FSM fsm = StandFsm(kitchen);
            Assert.IsType<NigiriCreateState>(fsm.CurrentState);
            // The state's 6001 provider is kept to check later that the used-up blob has left it.
            var provider = EngineHost.GetField<CreationStateContext>(fsm.CurrentState, "context").Products.GetProvider(6001);
            Assert.True(Outlined(blob));
            Assert.True(kitchen.NigiriHolograms[0].activeSelf);
            Assert.True(GUIKitchen.Me.WorldSpaceVirtualCursor.IsShown);
            Assert.False(Game.KitchenServices.KitchenInput.enabled);

            Create(kitchen);
            var first = Assert.IsType<Nigiri>(kitchen.NigiriSlots[0].spawn);
            // Each nigiri takes 20 of quantity and the blob's 0.8 quality. The 40 blob keeps 20
            // after the first, and the hologram moves on to slot 1.
            Assert.Equal(20f, first.stats.quantity);
            Assert.Equal(0.8f, first.stats.quality);
            Assert.Equal(SushiRecipe.Type.Nigiri, first.RecipeType);
            Assert.Equal(20f, blob.stats.quantity);
            Assert.False(kitchen.NigiriHolograms[0].activeSelf);
            Assert.True(kitchen.NigiriHolograms[1].activeSelf);

            // The second nigiri takes the last 20, so the blob is destroyed (Unity's == null) and
            // dropped from the provider. With no rice left, the stand moves to shaping: the
            // holograms and cursor go off and the kitchen input comes back.
            Create(kitchen);
            Assert.IsType<Nigiri>(kitchen.NigiriSlots[1].spawn);
            Assert.Null(kitchen.NigiriSlots[2].spawn);
            Assert.True(blob == null);
            Assert.DoesNotContain(blob, provider.ExistingParts);
            Assert.IsType<NigiriShapingState>(fsm.CurrentState);
            Assert.All(kitchen.NigiriHolograms, x => Assert.False(x.activeSelf));
            Assert.False(GUIKitchen.Me.WorldSpaceVirtualCursor.IsShown);
            Assert.True(Game.KitchenServices.KitchenInput.enabled);
            Assert.Equal(1, clicked);
        }

        [Fact]
        public void TheVirtualCursorPicksOnlyAHoveredBlobWithEnoughRiceAndTheNextNigiriComesFromIt()
        {
            Kitchen kitchen = StartKitchen();
            BlobProductPart other = AddRiceBlob(kitchen, 10f, 0.5f);
            kitchen.Click(kitchen.NigiriStand);
            Assert.True(Outlined(kitchen.RiceBlob));

            // A blob holding 10, below the 20 one nigiri takes, is not picked, and the outline
            // stays on the kitchen's blob.
            kitchen.Click(other);
            Assert.True(Outlined(kitchen.RiceBlob));
            Assert.False(Outlined(other));

            // At 100 the click picks the blob without putting it in the player's hand. The next
            // nigiri takes 20 from it, 100 - 20 = 80, while the kitchen's blob keeps its 40.
            other.stats.quantity = 100f;
            kitchen.Click(other);
            Assert.False(Outlined(kitchen.RiceBlob));
            Assert.True(Outlined(other));
            Assert.Null(kitchen.Player.ActivePart);

            Create(kitchen);
            Assert.Equal(80f, other.stats.quantity);
            Assert.Equal(40f, kitchen.RiceBlob.stats.quantity);
        }

        [Fact]
        public void TheExitInputLeavesAnEmptyStandAndShapesOnceASlotIsFilledAndTooLittleRiceStartsNothing()
        {
            Kitchen kitchen = StartKitchen();
            int clicked = 0;
            kitchen.NigiriStand.Clicked += () => clicked++;
            kitchen.Click(kitchen.NigiriStand);
            // RightClick with every slot empty leaves creation entirely: no state, no hologram,
            // outline and cursor off, kitchen input back.
            kitchen.Press("RightClick");

            FSM fsm = StandFsm(kitchen);
            Assert.Null(fsm.CurrentState);
            Assert.False(kitchen.NigiriHolograms[0].activeSelf);
            Assert.False(Outlined(kitchen.RiceBlob));
            Assert.False(GUIKitchen.Me.WorldSpaceVirtualCursor.IsShown);
            Assert.True(Game.KitchenServices.KitchenInput.enabled);

            // With 10 rice, less than one nigiri's 20, a click still raises Clicked but starts no
            // state.
            kitchen.RiceBlob.stats.quantity = 10f;
            kitchen.Click(kitchen.NigiriStand);
            Assert.Equal(2, clicked);
            Assert.Null(fsm.CurrentState);

            kitchen.RiceBlob.stats.quantity = 40f;
            kitchen.Click(kitchen.NigiriStand);
            // After one nigiri, RightClick goes on to shaping instead of leaving, and the next
            // slot's hologram is hidden.
            Create(kitchen);
            kitchen.Press("RightClick");
            Assert.IsType<NigiriShapingState>(StandFsm(kitchen).CurrentState);
            Assert.False(kitchen.NigiriHolograms[1].activeSelf);
        }

        [Fact]
        public void BoughtRiceOnTheRiceSpotIsPickedAndUsedAndASecondBatchFollowsLeavingShapingAndCarryingANigiriOff()
        {
            Kitchen kitchen = StartKitchen();
            // Clicking the spawner buys a rice blob into the player's hand, and clicking the rice
            // spot puts it down there.
            kitchen.Click(kitchen.RiceSpawner);
            var bought = Assert.IsType<BlobProductPart>(kitchen.Player.ActivePart);
            kitchen.Click(kitchen.RiceSpot);

            kitchen.Click(kitchen.NigiriStand);
            Create(kitchen);
            // The first nigiri came from the kitchen's blob, leaving 20 in it. Clicking the bought
            // blob picks it, and its nigiri has quality 0.
            kitchen.Click(bought);
            Assert.True(Outlined(bought));
            Create(kitchen);
            Assert.Equal(0f, ((Nigiri) kitchen.NigiriSlots[1].spawn).stats.quality);
            // The first RightClick moves from creation to shaping, and the second leaves shaping.
            kitchen.Press("RightClick");
            kitchen.Press("RightClick");
            Assert.Null(StandFsm(kitchen).CurrentState);

            // Carrying the first slot's nigiri to the plate frees slot 0.
            var carried = (Nigiri) kitchen.NigiriSlots[0].spawn;
            kitchen.Click(carried);
            kitchen.Click(kitchen.Plate);
            Assert.Contains(carried, kitchen.Plate.Parts);

            kitchen.Click(kitchen.NigiriStand);
            // The next nigiri fills the freed slot 0 from the kitchen's last 20, which destroys
            // that blob. The one after it skips the still-taken slot 1 and fills slot 2 from the
            // bought blob. Two nigiri of 20 leave 60 there, so the bought blob held 100.
            Create(kitchen);
            Assert.Equal(0.8f, ((Nigiri) kitchen.NigiriSlots[0].spawn).stats.quality);
            Assert.True(kitchen.RiceBlob == null);
            Create(kitchen);
            Assert.Equal(0f, ((Nigiri) kitchen.NigiriSlots[2].spawn).stats.quality);
            Assert.Equal(60f, bought.stats.quantity);
            Assert.IsType<NigiriShapingState>(StandFsm(kitchen).CurrentState);
        }

        [Fact]
        public void ProvidersServeTheLastAddedPartFirstCreateOnlyWithMoreCashThanTheCostAndKnowNoOtherId()
        {
            Kitchen kitchen = StartKitchen();
            BlobProductPart other = AddRiceBlob(kitchen, 100f, 0.5f);
            // The kitchen's blob is added first and the other second. The rice spawner is what can
            // create more.
            var products = new ProductProviderCollection(new List<ProductPart> { kitchen.RiceBlob, other },
                new List<Product> { kitchen.RiceSpawner });
            ContextProductProvider provider = products.GetProvider(6001);

            // The last part added is served first. Peek returns other without removing it, the
            // pops give other and then the kitchen's blob, and then none are left.
            Assert.Same(other, provider.PeekExistingInstance());
            Assert.Same(other, provider.PopExistingInstance());
            Assert.Same(kitchen.RiceBlob, provider.PopExistingInstance());
            Assert.False(provider.HasExistingInstance());
            // No provider exists for 6040, so GetProvider throws KeyNotFoundException and
            // CanGetOrCreateProduct returns false.
            Assert.Throws<KeyNotFoundException>(() => products.GetProvider(6040));
            Assert.False(products.CanGetOrCreateProduct(6040));

            // This sets the cash to exactly 2, which is not enough, while 3 is. Creating then pays
            // 2 of the 3, leaving 1, and the blob arrives through the callback after a step.
            PlayerStats.Me.ChangeCash(2f - PlayerStats.Me.Cash, PlayerStats.CashType.DUMMY);
            Assert.False(provider.CanCreateInstance());
            PlayerStats.Me.ChangeCash(1f, PlayerStats.CashType.DUMMY);
            Assert.True(provider.CanCreateInstance());

            ProductPart created = null;
            provider.CreateInstance(x => created = x);
            kitchen.Step();
            Assert.IsType<BlobProductPart>(created);
            Assert.Equal(1f, PlayerStats.Me.Cash);
        }
    }
}
