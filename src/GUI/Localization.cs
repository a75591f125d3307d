/*
 * Localized texts by loc id, loaded from the strings data file at start; an id without a text
 * shows as itself. AutoLocalizedTextMeshProUGUI is a label whose text is given as a loc id.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Sushi
{
    public static class Localization
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

        public static void Load(Data data)
        {
            Texts.Clear();
            foreach (var entry in data.entries)
            {
                Texts[entry.key] = entry.value;
            }
        }

        public static string Get(string locId)
        {
            return locId != null && Texts.TryGetValue(locId, out string text) ? text : locId;
        }

        [Serializable]
        public class Data
        {
            public List<Entry> entries = new List<Entry>();
        }

        [Serializable]
        public class Entry
        {
            public string key;
            public string value;
        }
    }
}

namespace Sushi.GUI
{
    public class AutoLocalizedTextMeshProUGUI : TextMeshProUGUI
    {
        public string LocId { get; private set; }

        public new string text
        {
            get => base.text;
            set
            {
                LocId = value;
                base.text = Localization.Get(value);
            }
        }
    }
}
