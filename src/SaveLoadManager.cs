/*
 * The save system: every ISaveable that registered is asked for its save pack when the game is
 * saved, and a unique saveable replaces any earlier one of its type. A save writes the packs of the
 * kitchen's save (not the default one) with their types to a file as JSON, in SavePriority order
 * (highest first), with the binary payloads beside them; a load reads them back, hands every pack
 * the payloads, calls AfterLoad in that order and raises CookingSave.SaveApplied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Initialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Sushi
{
    public class SaveLoadManager
    {
        private readonly List<ISaveable> saveables = new List<ISaveable>();

        /// <summary>
        /// The movables that the running load has put back, so that each is put back once.
        /// </summary>
        public HashSet<IMovable> PutBack { get; } = new HashSet<IMovable>();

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

        /// <summary>
        /// Saveables that were destroyed are left out.
        /// </summary>
        public void Save(string path)
        {
            var file = new SaveFile();
            foreach (ISaveable saveable in saveables.Where(x => !x.SaveInDefaultSave && !(x is Object o && o == null)).OrderByDescending(x => x.SavePriority))
            {
                ISavePack pack = saveable.SaveYourself();
                pack.BeforeSave();
                if (pack.BinaryData(out int id, out byte[] data))
                {
                    file.binaries.Add(new BinaryEntry { id = id, data = data });
                }

                file.packs.Add(new PackEntry { type = pack.GetType().FullName, json = JsonUtility.ToJson(pack) });
            }

            File.WriteAllText(path, JsonUtility.ToJson(file));
        }

        public void Load(string path)
        {
            var file = JsonUtility.FromJson<SaveFile>(File.ReadAllText(path));
            Dictionary<int, byte[]> binaries = file.binaries.ToDictionary(x => x.id, x => x.data);
            List<ISavePack> packs = file.packs.Select(x => (ISavePack) JsonUtility.FromJson(x.json, Type.GetType(x.type))).ToList();
            PutBack.Clear();
            packs.ForEach(x => x.DeserializeBinary(binaries));
            packs.ForEach(x => x.AfterLoad());
            CookingSave.RaiseSaveApplied();
        }

        [Serializable]
        private class SaveFile
        {
            public List<PackEntry> packs = new List<PackEntry>();
            public List<BinaryEntry> binaries = new List<BinaryEntry>();
        }

        [Serializable]
        private class PackEntry
        {
            public string type;
            public string json;
        }

        [Serializable]
        private class BinaryEntry
        {
            public int id;
            public byte[] data;
        }
    }
}
