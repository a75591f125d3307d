/*
 * The slicing machine in the example kitchen: a run from clicks to slices in the plate carried
 * off, what it takes in, why a start is refused, and how a run is capped and which entries it
 * leaves.
 */
using System.Linq;
using CS.GUI;
using DarkTonic.MasterAudio;
using Pizza;
using Pizza.Sausage;
using Rewired;
using ProductsTransformation;
using Skills;
using Sushi.Example;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    /// <summary>
    /// Drives the kitchen's cutting machine through clicks and timed steps, and checks what it
    /// stores, refuses and produces. A run needs stored product and an empty attached plate. The
    /// start button then runs a timed cut whose slices land on that plate, and the empty button
    /// drops the store. The helpers feed one part from the kitchen's source, attach a plate from
    /// the stack, create objects by id and attach parts to a fresh plate. They also assert the add
    /// result or the start error that the machine reports.
    /// </summary>
    public class CuttingMachineTests : KitchenTest
    {
        [Fact]
        public void AHeldSalmonFedThroughTheLidBecomesTwentyGramSlicesInTheAttachedPlate()
        {
            Kitchen kitchen = StartKitchen();
            SushiCuttingMachine machine = kitchen.CuttingMachine;
            kitchen.Click(kitchen.SalmonProduct);
            // The click takes a part from the source into the hand. The part is kept here so the
            // test can check that it leaves the hand and then disappears.
            ProductPart fish = kitchen.Player.ActivePart;
            kitchen.Click(machine);
            kitchen.StepSeconds(0.7f);
            // At 0.7 s the machine already counts the 250 g, while the part still exists and the
            // hand is empty.
            Assert.True(fish != null && machine.CurrentProductGramsWeight == 250f && kitchen.Player.ActiveMovable == null);
            kitchen.StepSeconds(0.5f);
            // fish is never reassigned, so this assertion holds only through the type's own null
            // equality once the object is gone, 1.2 s after the click.
            Assert.True(fish == null);

            Container plate = AttachPlate(kitchen);
            // With stored product and an empty attached plate, the start is accepted. The machine
            // runs, the cutter sound group plays and the hint is shown.
            kitchen.Click(kitchen.CuttingStartButton);
            Assert.True(machine.IsRunning && MasterAudio.IsSoundGroupPlaying("cutter_sound"));
            Assert.True(Game.Input.IsHintShown("DLC_Sushi_enableCuttingMachine"));
            // The timer reads 00:05 at the start and counts down once per second. No slice reaches
            // the plate while the run is in progress.
            Assert.Equal("00:05", kitchen.CuttingTimeText.text);
            kitchen.StepSeconds(1f);
            Material button = kitchen.CuttingStartButton.GetComponent<MeshRenderer>().material;
            Assert.Equal(Color.white, button.GetColor("_EmissionColor"));
            Assert.Equal("00:04", kitchen.CuttingTimeText.text);
            Assert.Empty(plate.Parts);

            // After 5.5 s in all, the run has ended. The 250 g has become 12 slices of 20 g, and
            // the 10 g left over isn't kept, since the machine reports empty. The button's
            // emission goes from white back to black.
            kitchen.StepSeconds(4.5f);
            Assert.False(machine.IsRunning || MasterAudio.IsSoundGroupPlaying("cutter_sound"));
            Assert.True(machine.IsEmpty);
            Assert.Equal(12, plate.Parts.Count);
            Assert.All(plate.Parts, x => Assert.True(x is SushiProductPart && x.ID == 6041 && x.stats.quantity == 20f));
            Assert.Equal("00:00", kitchen.CuttingTimeText.text);
            Assert.Equal(Color.black, button.GetColor("_EmissionColor"));

            // The hover window shows the machine while it is pointed at; the plate of slices is
            // taken off by a click beside the slices.
            kitchen.PointAt(machine);
            kitchen.Step();
            Assert.Same(machine, GUIKitchen.Me.hoverWindow.Source);
            ReInput.controllers.Mouse.SetScreenPosition(kitchen.Camera.WorldToScreenPoint(plate.transform.position + Vector3.right * 0.15f));
            // The click beside the slices takes the whole plate, with all 12 slices, into the
            // hand. It also detaches the plate from the machine and clears the hover window.
            kitchen.Press("LeftClick");
            Assert.Null(GUIKitchen.Me.hoverWindow.Source);
            Assert.Same(plate, kitchen.Player.ActiveContainer);
            Assert.Equal(12, plate.Parts.Count);
            Assert.Null(machine.AttachedContainer);
        }

        [Fact]
        public void OnlyUncutPartsOfTheStoredProductOrAContainerOfOneValidProductGoIn()
        {
            Kitchen kitchen = StartKitchen();
            SushiCuttingMachine machine = kitchen.CuttingMachine;
            ProductPart cut = Create<ProductPart>(6040), salmon = Create<ProductPart>(6040), tuna = Create<ProductPart>(6050);
            // A part that already has one cut is refused as ProductNotValid, and a plate with two
            // different products as ContainerProductNotValid. A plate holding only slices is
            // refused as ContainerEmpty, so slices don't count as content.
            cut.Sliceable.CutCount = 1;
            Container mixed = Plate(salmon, tuna), slices = Plate(Create<ProductPart>(6041));
            AssertAddResult(machine, cut, CuttingMachineProductAddResult.ProductNotValid);
            AssertAddResult(machine, mixed, CuttingMachineProductAddResult.ContainerProductNotValid);
            AssertAddResult(machine, slices, CuttingMachineProductAddResult.ContainerEmpty);
            // Clicking the machine with the refused part leaves the part in the hand and the
            // machine empty after the usual 1.2 s.
            kitchen.Player.Take(cut);
            kitchen.Click(machine);
            kitchen.StepSeconds(1.2f);
            Assert.True(ReferenceEquals(kitchen.Player.ActiveMovable, cut) && machine.IsEmpty);
            kitchen.Player.Release();

            Feed(kitchen);
            // Once the machine stores product, a different product is refused as DifferentProduct,
            // while the mixed plate is now accepted.
            AssertAddResult(machine, tuna, CuttingMachineProductAddResult.DifferentProduct);
            Assert.True(machine.IsCorrectActiveMovable(mixed, out _));
            // Only the matching part leaves the plate. The store grows from 250 to 500 g, the
            // other part stays on the plate and the player keeps holding it.
            kitchen.Player.Take(mixed);
            kitchen.Click(machine);
            kitchen.StepSeconds(1.5f);
            Assert.Equal(500f, machine.CurrentProductGramsWeight);
            Assert.Equal(new[] { tuna }, mixed.Parts);
            Assert.True(salmon == null);
            Assert.Same(mixed, kitchen.Player.ActiveMovable);
        }

        [Fact]
        public void AStartIsRefusedWithEveryReasonAtOnceAndTheEmptyButtonDropsTheStore()
        {
            Kitchen kitchen = StartKitchen();
            SushiCuttingMachine machine = kitchen.CuttingMachine;
            // A start click on an idle, empty machine does nothing, and the button shows the
            // forbidden cursor.
            kitchen.Click(kitchen.CuttingStartButton);
            Assert.False(machine.IsRunning);
            Assert.Equal(CustomCursor.Forbidden, kitchen.CuttingStartButton.Cursor);
            // The errors are flags, so every failing condition is reported in one value: here both
            // missing product and missing plate.
            AssertError(machine, CuttingMachineError.NoProducts | CuttingMachineError.NoAttachedContainer, CustomCursor.Forbidden);

            Container plate = AttachPlate(kitchen);
            // Clicking the source and then the attached plate drops a part on the plate, so the
            // plate is no longer empty.
            kitchen.Click(kitchen.SalmonProduct);
            kitchen.Click(plate);
            AssertError(machine, CuttingMachineError.NoProducts | CuttingMachineError.AttachedContainerNotEmpty, CustomCursor.Forbidden);
            // Feeding clears NoProducts, but the filled plate still blocks the start.
            Feed(kitchen);
            AssertError(machine, CuttingMachineError.AttachedContainerNotEmpty, CustomCursor.Forbidden);
            kitchen.Click(kitchen.CuttingStartButton);
            Assert.False(machine.IsRunning);
            // The empty button drops the stored product while the machine is idle.
            kitchen.Click(kitchen.CuttingEmptyButton);
            Assert.True(machine.IsEmpty);
        }

        [Fact]
        public void ARunStopsAtItsCapAndThenDropsTheWholeSlicedEntriesFromTheStart()
        {
            Kitchen kitchen = StartKitchen();
            SushiCuttingMachine machine = kitchen.CuttingMachine;
            // Two feeds and a 60 g part give three entries of 250, 250 and 60 g, 560 g in all.
            Feed(kitchen);
            Feed(kitchen);
            kitchen.Click(kitchen.SalmonProduct);
            kitchen.Player.ActivePart.stats.quantity = 60f;
            kitchen.Click(machine);
            kitchen.StepSeconds(1.2f);
            Container plate = AttachPlate(kitchen);
            // The perk is registered for this test only and cleared in finally, so later tests
            // start without it.
            SkillSystem.Register(new InstantMachinesPizzaPerk { IsUnlock = true });
            try
            {
                kitchen.Click(kitchen.CuttingStartButton);
                // Once the machine is running, a new start is refused as AlreadyRunning with the
                // wait cursor.
                AssertError(machine, CuttingMachineError.AlreadyRunning, CustomCursor.Wait);
                // During the run the empty button leaves the 560 g store as it is, and a new part
                // isn't taken in: it stays in the player's hand.
                kitchen.Click(kitchen.CuttingEmptyButton);
                kitchen.Click(kitchen.SalmonProduct);
                kitchen.Click(machine);
                kitchen.StepSeconds(1.2f);
                Assert.True(kitchen.Player.ActiveMovable is ProductPart && machine.CurrentProductGramsWeight == 560f);

                // The run stops at its cap of 20 slices: the first 250 g entry gives 12 slices and
                // the second gives 8 more. Both entries are then dropped whole, so only the
                // untouched 60 g entry stays.
                kitchen.StepSeconds(1.4f);
                Assert.False(machine.IsRunning);
                Assert.Equal(20, plate.Parts.Count);
                Assert.Equal(60f, machine.CurrentProductGramsWeight);
            }
            finally
            {
                SkillSystem.Clear();
            }
        }

        /// <summary>
        /// Feeds one part from the source. 1.2 s is enough for the machine to take it in.
        /// </summary>
        private static void Feed(Kitchen kitchen)
        {
            kitchen.Click(kitchen.SalmonProduct);
            kitchen.Click(kitchen.CuttingMachine);
            kitchen.StepSeconds(1.2f);
        }

        /// <summary>
        /// Takes a plate from the stack and clicks the machine with it, asserting that the plate
        /// became the attached container.
        /// </summary>
        private static Container AttachPlate(Kitchen kitchen)
        {
            kitchen.Click(kitchen.PlateStack);
            Container plate = kitchen.Player.ActiveContainer;
            kitchen.Click(kitchen.CuttingMachine);
            Assert.Same(plate, kitchen.CuttingMachine.AttachedContainer);
            return plate;
        }

        /// <summary>
        /// Only id 6612 is created as a container; every other id is created as a product. The
        /// method returns whatever the creation callback set, which stays null if the callback
        /// never ran.
        /// </summary>
        private static T Create<T>(int id) where T : Clickable
        {
            T created = null;
            ProductTransformator.TryCreateObject(id == 6612 ? ObjectType.Container : ObjectType.Product, id, Vector3.zero, Quaternion.identity, x => created = (T) x);
            return created;
        }

        /// <summary>
        /// Creates a plate and attaches each given part to it through the plate's contains trigger.
        /// </summary>
        private static Container Plate(params ProductPart[] parts)
        {
            var plate = Create<Container>(6612);
            parts.ToList().ForEach(x => plate.ContainsTrigger.Attach(x.PhysicsController, null, null));
            return plate;
        }

        private static void AssertAddResult(SushiCuttingMachine machine, IMovable movable, CuttingMachineProductAddResult expected)
        {
            Assert.False(machine.IsCorrectActiveMovable(movable, out var result));
            Assert.Equal(expected, result);
        }

        /// <summary>
        /// Compares the error and the cursor as one tuple, so a failure shows both values.
        /// </summary>
        private static void AssertError(SushiCuttingMachine machine, CuttingMachineError expected, CustomCursor cursor)
        {
            Assert.False(machine.CanCutStartButton(out _, out var cantCut, out var error));
            Assert.Equal((expected, cursor), (error, cantCut));
        }
    }
}
