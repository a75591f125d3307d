/*
 * The save record for the tutorial service: a snapshot of the unlocked tutorial ids plus the
 * trigger setting, handed back to the running service after a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sushi;

namespace Sushi.Tutorial
{
    [Serializable]
    public class TutorialSavePack : ISavePack
    {
        public int[] unlockedTutorials;
        /// <summary>
        /// Nullable so that a save without a stored value loads as null, which SetDataFromSave
        /// answers by using the PlayerPrefs choice.
        /// </summary>
        public bool? tutorialTriggersActive;

        public ISavePack Set(IEnumerable<int> unlockedTutorials, bool tutorialTriggersActive)
        {
            this.unlockedTutorials = unlockedTutorials.ToArray();
            this.tutorialTriggersActive = tutorialTriggersActive;
            return this;
        }

        public void AfterLoad()
        {
            // Does nothing when there is no sushi game service or no tutorial service.
            Game.CurrentSushiGameService?.Tutorial?.SetDataFromSave(this);
        }

        public void BeforeSave()
        {
        }

        /// <summary>
        /// Always reports that there is no binary payload.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }
}
