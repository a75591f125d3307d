/*
 * Passers-by in the example's kitchen: they spawn only in the regular phase and on a free chain,
 * walk it and go; the customers controllers' saves rebuild their guests on a fresh kitchen and a
 * refused save changes nothing; the day's end disposes of every guest.
 */
using System;
using System.Linq;
using Sushi.Example;
using UnityEngine;
using Xunit;

namespace Sushi.Tests
{
    /// <summary>
    /// Checks passers-by and customer saves in the example kitchen. Passers-by are read from the
    /// environment controller's save, through its behavioursData field, so a guest counts only
    /// while the controller keeps it. StepUntil steps frame by frame until a condition holds. The
    /// tests occupy and free chains, round-trip both controllers' saves as JSON onto a fresh
    /// kitchen, feed refused saves to Load, and end the day by clicks.
    /// </summary>
    public class EnvironmentCustomerTests : KitchenTest
    {
        /// <summary>
        /// A save type that neither controller produces, used to check that Load refuses it.
        /// </summary>
        private class OtherSaveData : ISushiCustomersControllerSaveData
        {
        }

        [Fact]
        public void PassersBySpawnOnlyInTheRegularPhaseOnAFreeChainAndWalkIt()
        {
            Kitchen kitchen = StartKitchen();
            var chains = kitchen.CustomersProvider.PointsOfInterestsChains;
            // 30 s in the preparation phase bring no passer-by.
            kitchen.StepSeconds(30f);
            Assert.Empty(Passersby(kitchen));

            // With every chain occupied, not even the regular phase spawns a passer-by.
            foreach (var chain in chains)
            {
                chain.IsOccupied = true;
            }

            kitchen.Click(kitchen.Clock);
            kitchen.StepSeconds(16f);
            Assert.Empty(Passersby(kitchen));
            // Freeing only chain 2 gives a single passer-by on its Harbour chain, which that
            // passer-by then occupies.
            chains[2].IsOccupied = false;
            StepUntil(kitchen, () => Passersby(kitchen).Length > 0);
            var data = Passersby(kitchen).Single();
            Assert.Equal(("Harbour", true), (data.pointOfInterests, chains[2].IsOccupied));

            // At Done the guest has reached chain progress index 1 and is no longer in the save.
            StepUntil(kitchen, () => data.state == EnvironmentCustomerBehaviourData.State.Done);
            Assert.Equal(1, data.chainProgressIndex);
            Assert.DoesNotContain(data, Passersby(kitchen));
            // A spawn whose wait began in the regular phase may still come in the first seconds
            // of cleanup; after that no chain gets a new passer-by.
            kitchen.Click(kitchen.Clock);
            kitchen.StepSeconds(16f);
            chains[0].IsOccupied = chains[1].IsOccupied = false;
            kitchen.StepSeconds(16f);
            // Only Harbour passers-by, spawned before the other chains were freed, may remain.
            Assert.DoesNotContain(Passersby(kitchen), x => x.pointOfInterests != "Harbour");
        }

        [Fact]
        public void SavedCustomersAreRebuiltOnAFreshKitchenWithTheirChainsAndSlots()
        {
            // A fixed seed makes the spawns the same on every run.
            UnityEngine.Random.InitState(9);
            Kitchen kitchen = StartKitchen();
            kitchen.Click(kitchen.Clock);
            StepUntil(kitchen, () => Passersby(kitchen).Length > 1);
            var controllers = new SushiCustomersController[] { kitchen.EnvironmentCustomers, kitchen.SpecialCustomers };
            // Each save is kept as JSON together with its runtime type, so FromJson can rebuild
            // the concrete class after EngineHost.Reset.
            var saves = controllers.Select(x => JsonUtility.ToJson(x.Save())).ToArray();
            var types = controllers.Select(x => x.Save().GetType()).ToArray();

            EngineHost.Reset();
            kitchen = StartKitchen();
            controllers = new SushiCustomersController[] { kitchen.EnvironmentCustomers, kitchen.SpecialCustomers };
            for (int i = 0; i < 2; i++)
            {
                controllers[i].Load((ISushiCustomersControllerSaveData)JsonUtility.FromJson(saves[i], types[i]));
                // Loading a save and saving again gives the same JSON.
                Assert.Equal(saves[i], JsonUtility.ToJson(controllers[i].Save()));
            }

            var chains = kitchen.CustomersProvider.PointsOfInterestsChains;
            // The loaded guests occupy their chains again, and every special slot is occupied
            // again.
            Assert.All(Passersby(kitchen), x => Assert.True(chains.Single(c => c.Type == x.pointOfInterests).IsOccupied));
            Assert.All(kitchen.CheckoutStand.SpecialCheckoutSlots, x => Assert.True(x.IsOccupied));
            // One step moves the guests on, so the environment save changes.
            kitchen.Step();
            Assert.NotEqual(saves[0], JsonUtility.ToJson(controllers[0].Save()));
        }

        [Fact]
        public void ARefusedSaveLeavesTheCurrentCustomers()
        {
            Kitchen kitchen = StartKitchen();
            kitchen.Click(kitchen.Clock);
            StepUntil(kitchen, () => Passersby(kitchen).Length > 0);
            var customers = UnityEngine.Object.FindObjectsOfType<SushiCustomer>();
            // Three customers exist once the first passer-by has spawned.
            Assert.Equal(3, customers.Length);

            foreach (var controller in new SushiCustomersController[] { kitchen.EnvironmentCustomers, kitchen.SpecialCustomers })
            {
                var save = controller.Save();
                string json = JsonUtility.ToJson(save);
                // Two broken copies of the save are loaded: one with null positions and one with
                // an empty rotations array.
                foreach (var (field, value) in new (string, object)[] { ("positions", null), ("rotations", new Quaternion[0]) })
                {
                    var broken = (ISushiCustomersControllerSaveData)JsonUtility.FromJson(json, save.GetType());
                    EngineHost.SetField(broken, field, value);
                    controller.Load(broken);
                }

                // A null save and a foreign save type are refused as well, and the saved JSON
                // stays as it was.
                controller.Load(null);
                controller.Load(new OtherSaveData());
                Assert.Equal(json, JsonUtility.ToJson(controller.Save()));
            }

            // The same customer objects remain, in the same order.
            Assert.Equal(customers, UnityEngine.Object.FindObjectsOfType<SushiCustomer>());
        }

        [Fact]
        public void TheDayEndDisposesOfEveryCustomer()
        {
            Kitchen kitchen = StartKitchen();
            kitchen.Click(kitchen.Clock);
            StepUntil(kitchen, () => Passersby(kitchen).Length > 0);

            // Two further clicks skip on past the regular phase. Right after them every customer
            // is gone, and all chains and special slots are free.
            kitchen.Click(kitchen.Clock);
            kitchen.Click(kitchen.Clock);

            Assert.Empty(UnityEngine.Object.FindObjectsOfType<SushiCustomer>());
            Assert.All(kitchen.CustomersProvider.PointsOfInterestsChains, x => Assert.False(x.IsOccupied));
            Assert.All(kitchen.CheckoutStand.SpecialCheckoutSlots, x => Assert.False(x.IsOccupied));
        }

        /// <summary>
        /// Passers-by are read from the save, not from the scene.
        /// </summary>
        private static EnvironmentCustomerBehaviourData[] Passersby(Kitchen kitchen)
        {
            return EngineHost.GetField<EnvironmentCustomerBehaviourData[]>(kitchen.EnvironmentCustomers.Save(), "behavioursData");
        }

        private static void StepUntil(Kitchen kitchen, Func<bool> condition)
        {
            // Gives up after 3600 steps and then asserts, so a condition that never holds fails
            // instead of looping forever.
            for (int i = 0; i < 60 * 60 && !condition(); i++)
            {
                kitchen.Step();
            }

            Assert.True(condition());
        }
    }
}
