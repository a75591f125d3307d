/*
 * Saving the running kitchen and loading it into a fresh one: the slicing machine's cut, the
 * grated wasabi and its painted visuals, the tools' places and spots, a bowl's contents, the day,
 * the served dish, the cash and the player's belt, the tutorial state and the guests come back;
 * an old save of a grater with grated wasabi gives a full grating's blobs; and a missing save
 * file starts a new game.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Baking.GUI.PhoneUI;
using Initialization;
using Sushi.Example;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    public class SaveLoadTests : KitchenTest
    {
        /// <summary>
        /// One file in the temp directory is shared by the tests here, and each save overwrites it.
        /// </summary>
        private static readonly string SavePath = Path.Combine(Path.GetTempPath(), "sushi-save-test.json");

        [Fact]
        public void AKitchenSavedMidCutWithWasabiLeftLoadsIntoAFreshKitchenAndGoesOn()
        {
            // A fixed seed makes the random draws in this run repeatable.
            UnityEngine.Random.InitState(9);
            // Tutorials are on so that by the save some are unlocked and some still locked, as
            // asserted before saving.
            Kitchen kitchen = StartKitchen(tutorials: true);
            var slots = kitchen.CheckoutStand.RegularCheckoutSlots;
            // One dish is served: a plate from the stack goes to slot 0, a ready nigiri goes onto
            // it, and then the flag is used.
            Use(kitchen, kitchen.PlateStack);
            Container served = kitchen.Player.ActiveContainer;
            Use(kitchen, slots[0].SlotSpawnPoints[0]);
            Use(kitchen, kitchen.ReadyNigiri);
            Use(kitchen, served);
            Use(kitchen, slots[0].Flag);
            kitchen.StepSeconds(1f);
            PhoneController.Me.HideWindow();
            Game.CurrentSushiGameService.PlayerStats.AddExperience(85);
            Use(kitchen, kitchen.Clock);
            Use(kitchen, kitchen.Clock);
            // This waits up to 3600 frames for an environment guest. The cap stops the loop if
            // none comes, and the NotEmpty assert below then fails.
            for (int i = 0; i < 3600 && Guests(kitchen.EnvironmentCustomers).Length == 0; i++)
            {
                kitchen.Step();
            }

            // Guest prefab ids and special orders are recorded here to compare after the load.
            string[][] guests = { Guests(kitchen.SpecialCustomers), Guests(kitchen.EnvironmentCustomers) };
            Assert.All(guests, Assert.NotEmpty);
            SushiOrderState[] orders = Orders(kitchen.SpecialCustomers);
            // Salmon goes into the cutting machine, a plate is attached and the cut is started.
            // One second later it is mid-cut.
            Use(kitchen, kitchen.SalmonProduct);
            Use(kitchen, kitchen.CuttingMachine);
            kitchen.StepSeconds(1.2f);
            Use(kitchen, kitchen.PlateStack);
            Use(kitchen, kitchen.CuttingMachine);
            Use(kitchen, kitchen.CuttingStartButton);
            kitchen.StepSeconds(1f);

            Use(kitchen, kitchen.WasabiRoot);
            Use(kitchen, kitchen.WasabiGrater);
            // Sixteen frames alternate the axis between 0.13 and -0.13 over the root on the
            // grater.
            for (int i = 0; i < 16; i++)
            {
                Kitchen.Device.SetAxis("MinigameAxis1", i % 2 == 0 ? 0.13f : -0.13f);
                kitchen.Step();
            }

            Kitchen.Device.SetAxis("MinigameAxis1", 0f);
            Use(kitchen, kitchen.WasabiContainer);
            Use(kitchen, kitchen.WasabiGrater);
            // Two blobs are left to collect, one fewer than the 3 of a full grating in the
            // old-save test.
            Assert.Equal(2, kitchen.WasabiGrater.NumberBlobsLeftToCollect);
            // The grater gets a position of its own, which the load must restore.
            kitchen.WasabiGrater.transform.position = new Vector3(4.5f, 0f, -3.6f);
            Use(kitchen, slots[0].SlotSpawnPoints[1]);
            Use(kitchen, kitchen.MixingSpoon);
            Use(kitchen, slots[1].SlotSpawnPoints[1]);
            var time = Game.CurrentSushiGameService.SushiTime;
            (SushiDayPhase, float, float, MasteryBelt, int) day = (time.CurrentPhase, time.CurrentPhaseTime, PlayerStats.Me.Cash, MasteryBelt.Orange, 20);
            Assert.Equal(SushiDayPhase.Regular, day.Item1);

            bool[] unlocked = Unlocked();
            Color[] mask = Mask(kitchen), result = Result(kitchen);
            // The remaining cutting time at the save, to check that the cut resumes from it.
            float remaining = kitchen.CuttingMachine.WorkingRemainingTime;
            Assert.Contains(true, unlocked);
            Assert.Contains(false, unlocked);
            Assert.Contains(mask, x => x.a > 0f);
            Game.SaveLoadManager.Save(SavePath);

            // A new engine and kitchen are built from the save. The handler is attached before the
            // build, and two steps let the save apply.
            EngineHost.Reset();
            bool applied = false;
            CookingSave.SaveApplied += () => applied = true;
            kitchen = Kitchen.Build(saveFile: SavePath);
            kitchen.Step(2);
            Assert.True(applied);
            Assert.Equal(guests, new[] { Guests(kitchen.SpecialCustomers), Guests(kitchen.EnvironmentCustomers) });
            Assert.Equal(orders, Orders(kitchen.SpecialCustomers));
            Assert.DoesNotContain(SushiOrderState.Created, orders);

            SushiCuttingMachine machine = kitchen.CuttingMachine;
            Assert.True(machine.IsRunning);
            // The two steps after loading may use up to 0.05 of the cut's time.
            Assert.InRange(machine.WorkingRemainingTime, remaining - 0.05f, remaining);
            Container plate = machine.AttachedContainer;
            // The attached plate is a new one of asset 6612, not the kitchen's own plate, and its
            // collisions stay off while it is attached.
            Assert.Equal(6612, plate.AssetId);
            Assert.NotSame(kitchen.Plate, plate);
            Assert.False(plate.PhysicsController.MoveRigidbody.detectCollisions);
            // Running out the remaining time finishes the cut into 12 parts of id 6041.
            kitchen.StepSeconds(remaining);
            Assert.False(machine.IsRunning);
            Assert.Equal(12, plate.Parts.Count(x => x.ID == 6041));

            Assert.Equal(2, kitchen.WasabiGrater.NumberBlobsLeftToCollect);
            // The paint mask and the grater's result texture match the saved ones pixel for pixel.
            Assert.Equal(mask, Mask(kitchen));
            Assert.Equal(result, Result(kitchen));
            Assert.Equal(new Vector3(4.5f, 0f, -3.6f), kitchen.WasabiGrater.transform.position);
            slots = kitchen.CheckoutStand.RegularCheckoutSlots;
            Assert.Same(kitchen.WasabiContainer, slots[0].SlotSpawnPoints[1].spawn);
            Assert.Same(kitchen.MixingSpoon, slots[1].SlotSpawnPoints[1].spawn);
            // The moved container holds one part, id 6027.
            Assert.Equal(new[] { 6027 }, kitchen.WasabiContainer.Parts.Select(x => x.ID));

            var service = Game.CurrentSushiGameService;
            var stats = service.PlayerStats;
            // Item2 is passed back into its own slot so this check leaves out phase time, which
            // has moved on by the cut's remaining time. The next line checks it within 0.05.
            Assert.Equal(day, (service.SushiTime.CurrentPhase, day.Item2, PlayerStats.Me.Cash, stats.AchievedBelt, stats.GachaPoints));
            Assert.Equal(day.Item2 + remaining, service.SushiTime.CurrentPhaseTime, 0.05);
            // The game is on day 1, at level 3 with 5 experience, and the first two of the three
            // belt trophies are shown.
            Assert.Equal((1, 3, 5), (service.DayFlow.CurrentDay, stats.CurrentLevel, stats.AccumulatedExp));
            Assert.Equal(new[] { true, true, false }, kitchen.BeltTrophies.Values.Select(x => x.GetComponent<MeshRenderer>().enabled));
            // The day's single regular dish is the salmon nigiri served before, with 20 of 6041 in
            // its first element.
            Assert.True(service.DishServe.TryFindRegularDishServeResult(service.DataArchive.CurrentDayData.Dishes.RegularDishIds.Single(), out var dish));
            Assert.Equal("DLC_Sushi_recipe_salmonNigiri", dish.GetDishLocId());
            Assert.Equal(20f, dish.DishEvaluationData.ElementEvaluationDataCollection[0].DishElement.GetProductMass(6041));

            // The tutorials left locked still play; the ones seen do not.
            Assert.Equal(unlocked, Unlocked());
            Assert.False(Game.CurrentSushiGameService.Tutorial.IsUnlocked(3));
            kitchen.Click(kitchen.RiceCooker);
            Assert.True(PhoneController.Me.Active);
            PhoneController.Me.HideWindow();
            kitchen.Click(kitchen.WasabiRoot);
            Assert.False(PhoneController.Me.Active);
        }

        [Fact]
        public void AnOldSaveOfAGraterWithGratedWasabiAndNoCountGivesAFullGratingsBlobs()
        {
            StartKitchen();
            Game.SaveLoadManager.Save(SavePath);
            string save = File.ReadAllText(SavePath);
            // This sets containsGratedWasabi from false to true. The pattern [^,}]*? keeps the
            // match inside that one JSON member, and NotEqual proves the member was found.
            string old = Regex.Replace(save, @"(containsGratedWasabi[^,}]*?)false", "${1}true");
            Assert.NotEqual(save, old);
            File.WriteAllText(SavePath, old);

            EngineHost.Reset();
            Kitchen kitchen = Kitchen.Build(saveFile: SavePath);
            kitchen.Step(2);
            // Loading such a save gives a full grating's 3 blobs, ready to collect.
            Assert.Equal(3, kitchen.WasabiGrater.NumberBlobsLeftToCollect);
            Assert.True(kitchen.WasabiGrater.CanCollectWasabi());
        }

        [Fact]
        public void AKitchenStartedFromAMissingSaveFileWarnsAndStartsANewGame()
        {
            string warning = null;
            // Tutorial selection is set to 0 before the build. The log handler keeps the message
            // of the last warning.
            PlayerPrefs.SetInt(SushiBootstrap.TUTORIAL_SELECTION_PREF, 0);
            Application.logMessageReceived += (message, _, type) => warning = type == LogType.Warning ? message : warning;
            Kitchen.Build(saveFile: Path.Combine(Path.GetTempPath(), "no-such-sushi-save.json")).Step();
            // The warning names the missing file, and the game still starts with tutorial 1
            // unlocked.
            Assert.Contains("no-such-sushi-save.json", warning);
            Assert.True(GameManager.DuringGame && Game.CurrentSushiGameService.Tutorial.IsUnlocked(1));
        }

        /// <summary>
        /// A click as a player's, closing the tutorial video that a first use opens.
        /// </summary>
        private static void Use(Kitchen kitchen, Component target)
        {
            kitchen.Click(target);
            if (PhoneController.Me.Active)
            {
                PhoneController.Me.HideWindow();
            }
        }

        private static string[] Guests(SushiCustomersController controller)
        {
            // Reads the prefabIds of the controller's save data.
            return EngineHost.GetField<string[]>(controller.Save(), "prefabIds");
        }

        private static SushiOrderState[] Orders(SushiCustomersController controller)
        {
            // Reads the order state of each special customer's saved behaviour data.
            return EngineHost.GetField<SpecialCustomerBehaviourData[]>(controller.Save(), "behavioursData").Select(x => x.GetOrderState()).ToArray();
        }

        private static bool[] Unlocked()
        {
            // Returns the unlocked flags of tutorials 1 through 21, in order.
            return Enumerable.Range(1, 21).Select(Game.CurrentSushiGameService.Tutorial.IsUnlocked).ToArray();
        }

        private static Color[] Mask(Kitchen kitchen)
        {
            // Returns the pixels of the stain mask texture on the wasabi paint renderer.
            return ((Texture2D) kitchen.WasabiPaintData.GetComponent<Renderer>().material.GetTexture("_StainMaskMap")).GetPixels();
        }

        private static Color[] Result(Kitchen kitchen)
        {
            var visuals = kitchen.WasabiGrater.GetComponentInChildren<WasabiGraterVisuals>();
            var texture = (RenderTexture) EngineHost.GetField<GameObject>(visuals, "resultMeshObject")
                .GetComponent<Renderer>().material.GetTexture("_HeightBlendMap");
            // Reads the render texture row by row: index i is x = i % width, y = i / width, so
            // with width 4, i = 6 is pixel (2, 1).
            return Enumerable.Range(0, texture.width * texture.height).Select(i => texture.GetPixel(i % texture.width, i / texture.width)).ToArray();
        }
    }
}
