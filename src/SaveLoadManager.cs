/*
 * The save system's registry: every ISaveable that registered is asked for its save pack when the
 * game is saved. A unique saveable replaces any earlier one of its type.
 */
using System.Collections.Generic;

namespace Sushi
{
    public class SaveLoadManager
    {
        private readonly List<ISaveable> saveables = new List<ISaveable>();

        public IReadOnlyList<ISaveable> Saveables => saveables;

        public void RegisterToSave(ISaveable saveable)
        {
            if (!saveables.Contains(saveable))
            {
                saveables.Add(saveable);
            }
        }

        public void RegisterToSaveAsUnique(ISaveable saveable)
        {
            saveables.RemoveAll(x => x.GetType() == saveable.GetType());
            saveables.Add(saveable);
        }

        public void UnregisterFromSave(ISaveable saveable)
        {
            saveables.Remove(saveable);
        }
    }
}
