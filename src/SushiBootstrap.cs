/*
 * The program's start. Awake loads the configuration and product data from the Data folder,
 * creates the services behind Game, the game manager, the player's cash and the phone with its
 * apps, and initializes the sushi game. Start, once the kitchen scene around it has woken, begins
 * the game: the customers controllers get their configuration and provider and join the save,
 * as do the day and the player, and a new game applies the player's tutorial choice, while a
 * kitchen started from a save file loads it once the kitchen has started (a missing file is
 * warned of and a new game starts). Every frame advances the sushi game; the end takes the
 * tutorial triggers off the events they listen to.
 */
using System;
using System.IO;
using ObjectContainers;
using Sushi.Configuration;
using Sushi.GUI.Phone;
using UnityEngine;

namespace Sushi
{
    public class SushiBootstrap : MonoBehaviour
    {
        public const string TUTORIAL_SELECTION_PREF = "SushiTutorialSelection";

        [SerializeField] private string dataFolder;
        /// <summary>
        /// The save file that a kitchen started from a save loads; empty for a new game.
        /// </summary>
        [SerializeField] private string saveFile;
        [SerializeField] private float startingCash = 1000f;
        [SerializeField] private SushiCustomersProvider customersProvider;

        private void Awake()
        {
            string folder = string.IsNullOrEmpty(dataFolder) ? Path.Combine(AppContext.BaseDirectory, "Data") : dataFolder;
            Game.Configurations = new GameConfigurations(SushiConfiguration.Load(folder));
            Localization.Load(SushiConfiguration.LoadFile<Localization.Data>(folder, "Localization.json"));
            var productsData = SushiConfiguration.LoadFile<ProductsManager.Data>(folder, "Products.json");

            Game.Input = new GameInput();
            Game.SaveLoadManager = new SaveLoadManager();
            Game.Coroutines = gameObject.AddComponent<CoroutineRunner>();
            Game.KitchenServices = new KitchenServices(new ObjectContainer(), gameObject.AddComponent<KitchenInput>());

            gameObject.AddComponent<GameManager>();
            gameObject.AddComponent<ProductsManager>().Init(productsData.groups);
            gameObject.AddComponent<PlayerStats>().ChangeCash(startingCash, PlayerStats.CashType.DUMMY);
            PhonePrefab.Create();

            var service = new SushiGameService();
            Game.CurrentSushiGameService = service;
            service.Tutorial.Initialize(null);
            service.PlayerStats.Initialize();
            service.SushiTime.Initialize(Game.Configurations.Sushi.Common.Day);
            service.DataArchive.Initialize(PlayerStats.Me);
        }

        private void Start()
        {
            foreach (var controller in FindObjectsOfType<SushiCustomersController>())
            {
                controller.Init(Game.Configurations.Sushi.Customers, customersProvider);
            }

            Game.SaveLoadManager.RegisterToSaveAsUnique(new SushiCustomersSave());
            Game.SaveLoadManager.RegisterToSaveAsUnique(new SushiDaySave());
            if (!string.IsNullOrEmpty(saveFile) && !File.Exists(saveFile))
            {
                Debug.LogWarning($"The save file {saveFile} does not exist; a new game starts.");
                saveFile = null;
            }

            if (string.IsNullOrEmpty(saveFile))
            {
                Game.CurrentSushiGameService.Tutorial.PrepareTutorialsNewGame(PlayerPrefs.GetInt(TUTORIAL_SELECTION_PREF, 1) > 0);
                GameManager.DuringGame = true;
                return;
            }

            // The save is applied once the whole kitchen has started, as a loaded scene's is.
            Game.Coroutines.StartWaitForNextFrame(() =>
            {
                Game.SaveLoadManager.Load(saveFile);
                GameManager.DuringGame = true;
            });
        }

        private void Update()
        {
            Game.CurrentSushiGameService.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            GameManager.DuringGame = false;
            Game.CurrentSushiGameService?.Tutorial.Deinitialize();
            foreach (var controller in FindObjectsOfType<SushiCustomersController>())
            {
                controller.Deinit();
            }
        }
    }
}
