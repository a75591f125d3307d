/*
 * The video tutorials and the trigger assets that play them. Trigger assets are scriptable
 * objects; in the data each one is an object whose "type" names its class and whose other members
 * are its serialized fields.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Sushi.Tutorial;
using UnityEngine;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiTutorialConfiguration
    {
        [SerializeField] private List<TutorialConfiguration> tutorials = new List<TutorialConfiguration>();
        [NonSerialized] private List<SushiTutorialTriggerBase> triggers = new List<SushiTutorialTriggerBase>();

        public IReadOnlyList<TutorialConfiguration> Tutorials => tutorials;
        public IReadOnlyList<SushiTutorialTriggerBase> Triggers => triggers;

        public void CreateTriggers(JsonArray triggerAssets)
        {
            triggers = new List<SushiTutorialTriggerBase>();
            foreach (JsonNode asset in triggerAssets ?? new JsonArray())
            {
                string typeName = asset["type"].GetValue<string>();
                Type type = typeof(SushiTutorialTriggerBase).Assembly.GetType("Sushi." + typeName, true);
                var trigger = (SushiTutorialTriggerBase) ScriptableObject.CreateInstance(type);
                trigger.name = typeName;
                JsonUtility.FromJsonOverwrite(asset.ToJsonString(), trigger);
                triggers.Add(trigger);
            }
        }
    }
}
