/*
 * Checks what building the example kitchen brings up: configuration values read from the data
 * files, the game service and its parts, the global managers, the starting cash and the phone's
 * six sushi apps. A second test builds the kitchen from a copied data folder with one file
 * removed, and expects the start to fail with an error that names that file.
 */
using System.IO;
using Baking.GUI.PhoneUI;
using Sushi.Example;
using Sushi.GUI.Phone;
using Sushi.GUI.Phone.Gacha;
using Sushi.GUI.Phone.Tutorial;
using Xunit;

namespace Sushi.Tests
{
    public class StartTests : KitchenTest
    {
        [Fact]
        public void TheStartBringsUpEveryServiceAndTheConfigurationFromTheDataFiles()
        {
            StartKitchen();

            var sushi = Game.Configurations.Sushi;
            // Each assert samples one configuration section, so a data file that fails to load or
            // map shows up here. 6040 cuts into 6041, and 6001 counts as cooked rice.
            Assert.Equal(3, sushi.Common.WasabiData.WasabiBlobsPerGrating);
            Assert.True(sushi.SlicedProducts.IsProductValidForCutting(6040, out var cell) && cell.SlicedProductID == 6041);
            Assert.True(sushi.Recipes.TryGetSushiRecipe(1, out _));
            Assert.True(sushi.Rice.IsCookedRice(6001));
            Assert.NotNull(sushi.Customers.AcceptActionHintLocKey);
            Assert.Equal(40, sushi.Progression.Gacha.PointPrice);
            // The data-file thresholds rate a full score of 1 Perfect.
            Assert.Equal(DishRating.Perfect, sushi.DishEvaluation.ConfigData.GetCustomerRating(1f));
            Assert.NotNull(sushi.Tutorial.Tutorials);
            Assert.Equal("DLC_Sushi_salmon", LanleTix.TemporalSingleton<ProductsManager>.Me.GetProductGroup(6040).NameLocId);

            var service = Game.CurrentSushiGameService;
            Assert.True(service.Tutorial.Initialized && service.SushiTime.Initialized && service.PlayerStats.Initialized);
            Assert.NotNull(service.Orders);
            Assert.NotNull(service.DishServe);
            Assert.NotNull(service.Notifications);
            Assert.NotNull(service.Recipes);
            // A fresh start is day 1 in the preparation phase, with 1000 cash.
            Assert.Equal(1, service.DayFlow.CurrentDay);
            Assert.Equal(SushiDayPhase.Preparation, service.SushiTime.CurrentPhase);
            Assert.NotNull(Game.Input);
            Assert.NotNull(Game.Coroutines);
            Assert.NotNull(Game.SaveLoadManager);
            Assert.NotNull(Game.KitchenServices.ObjectContainer);
            Assert.NotNull(Game.KitchenServices.KitchenInput);
            Assert.True(GameManager.DuringGame);
            // GameManager.Me and the generic singleton accessor return the same instance.
            Assert.Same(GameManager.Me, LanleTix.Singleton<GameManager>.Me);
            Assert.Equal(1000f, PlayerStats.Me.Cash);

            // Each app's OnOpen adds one, so 6 means each of the six apps opened through the phone
            // and fired once.
            int opened = 0;
            PhoneController.Me.GetApp<SushiGachaApp>().OnOpen += () => opened++;
            PhoneController.Me.GetApp<SushiContactsApp>().OnOpen += () => opened++;
            PhoneController.Me.GetApp<SushiPerksApp>().OnOpen += () => opened++;
            PhoneController.Me.GetApp<SushiShopApp>().OnOpen += () => opened++;
            PhoneController.Me.GetApp<SushiRecipesApp>().OnOpen += () => opened++;
            PhoneController.Me.GetApp<TutorialApp>().OnOpen += () => opened++;
            PhoneController.Me.OpenApp(PhoneController.Me.GetApp<SushiGachaApp>());
            PhoneController.Me.OpenApp(PhoneController.Me.GetApp<SushiContactsApp>());
            PhoneController.Me.OpenApp(PhoneController.Me.GetApp<SushiPerksApp>());
            PhoneController.Me.OpenApp(PhoneController.Me.GetApp<SushiShopApp>());
            PhoneController.Me.OpenApp(PhoneController.Me.GetApp<SushiRecipesApp>());
            PhoneController.Me.OpenApp(PhoneController.Me.GetApp<TutorialApp>());
            Assert.Equal(6, opened);
            Assert.True(PhoneController.Me.Active);
        }

        [Fact]
        public void AMissingDataFileStopsTheStartWithAnErrorThatNamesIt()
        {
            // A fresh GUID-named folder under the temp directory keeps runs from sharing files.
            string folder = Path.Combine(Path.GetTempPath(), "sushi-data-" + System.Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // Copies every data file shipped next to the test binaries, so the only difference
            // from a normal start is the deleted Rice.json.
            foreach (string file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Data")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            File.Delete(Path.Combine(folder, "Rice.json"));

            // ThrowsAny accepts any exception type, and GetBaseException reaches the innermost
            // one, so the file name is found even when the error is wrapped.
            var error = Assert.ThrowsAny<System.Exception>(() => Kitchen.Build(folder));
            Assert.Contains("Rice.json", error.GetBaseException().Message);
        }
    }
}
