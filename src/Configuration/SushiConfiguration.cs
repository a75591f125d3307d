/*
 * The configuration behind Game.Configurations.Sushi, loaded at start from the JSON files in the
 * Data folder through JsonUtility (the assets' plainest form). A missing file stops the start with
 * an error that names it.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Sushi.Configuration
{
    public class GameConfigurations
    {
        public GameConfigurations(SushiConfiguration sushi)
        {
            Sushi = sushi;
        }

        public SushiConfiguration Sushi { get; }
    }

    public class SushiConfiguration
    {
        public SushiTutorialConfiguration Tutorial { get; private set; }
        public SushiRecipesConfiguration Recipes { get; private set; }
        public SushiDishEvaluationConfiguration DishEvaluation { get; private set; }
        public SushiProgressionConfiguration Progression { get; private set; }
        public SushiCustomersConfiguration Customers { get; private set; }
        public global::Game.Configurations.Sushi.SushiCutProducts SlicedProducts { get; private set; }
        public SushiRiceConfiguration Rice { get; private set; }
        public SushiCommonConfiguration Common { get; private set; }

        /// <summary>
        /// Reads eight files in initializer order, then Tutorial.json. The first missing file
        /// throws from ReadFile, so no partly filled configuration is ever returned.
        /// </summary>
        public static SushiConfiguration Load(string dataFolder)
        {
            var configuration = new SushiConfiguration
            {
                Recipes = LoadFile<SushiRecipesConfiguration>(dataFolder, "Recipes.json"),
                DishEvaluation = LoadFile<SushiDishEvaluationConfiguration>(dataFolder, "DishEvaluation.json"),
                Progression = LoadFile<SushiProgressionConfiguration>(dataFolder, "Progression.json"),
                Customers = LoadFile<SushiCustomersConfiguration>(dataFolder, "Customers.json"),
                SlicedProducts = LoadFile<global::Game.Configurations.Sushi.SushiCutProducts>(dataFolder, "SlicedProducts.json"),
                Rice = LoadFile<SushiRiceConfiguration>(dataFolder, "Rice.json"),
                Common = LoadFile<SushiCommonConfiguration>(dataFolder, "Common.json"),
            };
            // Tutorial text is read once but parsed twice. JsonUtility fills the plain fields, and
            // System.Text.Json reads the "triggers" array for CreateTriggers. If that key is
            // absent, the null-conditional passes null.
            string tutorialJson = ReadFile(dataFolder, "Tutorial.json");
            configuration.Tutorial = JsonUtility.FromJson<SushiTutorialConfiguration>(tutorialJson);
            configuration.Tutorial.CreateTriggers(JsonNode.Parse(tutorialJson)["triggers"]?.AsArray());
            return configuration;
        }

        /// <summary>
        /// Public, so other code can load further files from the same folder with the same error on
        /// a missing file.
        /// </summary>
        public static T LoadFile<T>(string dataFolder, string fileName)
        {
            return JsonUtility.FromJson<T>(ReadFile(dataFolder, fileName));
        }

        private static string ReadFile(string dataFolder, string fileName)
        {
            string path = Path.Combine(dataFolder, fileName);
            if (!File.Exists(path))
            {
                // The message names both the file and the folder, and the full path is passed as
                // the exception's FileName.
                throw new FileNotFoundException($"Configuration data file {fileName} is missing from {dataFolder}.", path);
            }

            return File.ReadAllText(path);
        }
    }

    [Serializable]
    public class SushiRiceConfiguration
    {
        [SerializeField] private int[] cookedRiceIds = Array.Empty<int>();
        [SerializeField] private float nigiriRiceAmount;

        public float NigiriRiceAmount => nigiriRiceAmount;

        /// <summary>
        /// Linear search of the id list. An empty list answers false for every product id.
        /// </summary>
        public bool IsCookedRice(int productId) => Array.IndexOf(cookedRiceIds, productId) >= 0;
    }

    [Serializable]
    public class SushiCommonConfiguration
    {
        [SerializeField] private WasabiConfiguration wasabiData = new WasabiConfiguration();
        [SerializeField] private DayConfiguration day = new DayConfiguration();

        public WasabiConfiguration WasabiData => wasabiData;
        public DayConfiguration Day => day;

        /// <summary>
        /// The length of each day phase in seconds, and whether a phase ends when its time is up.
        /// </summary>
        [Serializable]
        public class DayConfiguration
        {
            [SerializeField] private bool timeLimitEnabled;
            [SerializeField] private float preparationSeconds;
            [SerializeField] private float regularSeconds;
            [SerializeField] private float cleanupSeconds;

            public bool TimeLimitEnabled => timeLimitEnabled;

            /// <summary>
            /// Picks the field for the phase, so Cleanup returns cleanupSeconds. Any phase other
            /// than these three gets 0 seconds.
            /// </summary>
            public float GetPhaseSeconds(SushiDayPhase phase) => phase switch
            {
                SushiDayPhase.Preparation => preparationSeconds,
                SushiDayPhase.Regular => regularSeconds,
                SushiDayPhase.Cleanup => cleanupSeconds,
                _ => 0f,
            };
        }

        [Serializable]
        public class WasabiConfiguration
        {
            [SerializeField] private int wasabiBlobsPerGrating;
            [SerializeField] private int wasabiBlobProductId;

            public int WasabiBlobsPerGrating => wasabiBlobsPerGrating;
            /// <summary>
            /// Product id given to the blobs produced by grating, WasabiBlobsPerGrating of them
            /// each time.
            /// </summary>
            public int WasabiBlobProductId => wasabiBlobProductId;
        }
    }
}
