/*
 * One subtitle line for a tutorial video, set in the inspector and exposed through ISubtitleEntry.
 * It holds a localization id, a start time in seconds, an optional display duration, and an
 * optional custom pivot and screen position.
 */
using System;
using UnityEngine;

namespace Sushi.Tutorial
{
    [Serializable]
    public class TutorialSubtitleEntry : CS.GUI.ISubtitleEntry
    {
#pragma warning disable 0649
        [SerializeField] 
        private string locId;
#pragma warning restore 0649

#pragma warning disable 0649
        [Tooltip("Video timestamp in seconds.")]
        [SerializeField] 
        private float appearanceTime;
#pragma warning restore 0649

#pragma warning disable 0649
        [Tooltip("How long the subtitle will stay visible. Leave 0 for default. May still be interrupted if another subtitle is scheduled before this time runs out.")]
        [SerializeField] 
        private float duration;
#pragma warning restore 0649

#pragma warning disable 0649
        /// <summary>
        /// Marks whether customPivot and customPosition are meant to apply. Their Range attributes
        /// limit the values to 0..1 only in the inspector.
        /// </summary>
        [SerializeField] 
        private bool hasCustomPosition;
#pragma warning restore 0649

#pragma warning disable 0649
        [Range(0, 1)]
        [Tooltip("Pivot expressed in normalized object height. 0-1 bottom to top.")]
        [SerializeField] 
        private float customPivot;
#pragma warning restore 0649

#pragma warning disable 0649
        [Range(0, 1)]
        [Tooltip("Position expressed in normalized screen height. 0-1 bottom to top.")]
        [SerializeField] 
        private float customPosition;
#pragma warning restore 0649

        public string LocId => locId;
        public float AppearanceTime => appearanceTime;
        public float Duration => duration;
        public bool HasCustomPosition => hasCustomPosition;
        public float CustomPivot => customPivot;
        public float CustomPosition => customPosition;
    }
}
