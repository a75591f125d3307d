/*
 * The tutorial app on the phone. Its full view plays one tutorial's video placeholder and shows its
 * subtitles at their times: the latest one that has appeared stays for its duration (a default
 * one when it has none), until the next one appears.
 */
using System.Collections.Generic;
using CS.GUI;
using Sushi.Tutorial;
using Baking.GUI.PhoneUI;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

namespace Sushi.GUI.Phone.Tutorial
{
    public class TutorialApp : SushiMobileApp
    {
    }

    public class TutorialAppView : MobileAppView
    {
        private const float DEFAULT_SUBTITLE_DURATION = 3f;

        [SerializeField] private VideoPlayer videoPlayer;
        [SerializeField] private TMP_Text subtitleLabel;

        private IReadOnlyList<ISubtitleEntry> subtitles = new List<ISubtitleEntry>();

        public void ShowFullView(TutorialConfiguration configuration)
        {
            subtitles = configuration.Subtitles;
            videoPlayer.clip = configuration.Video;
            videoPlayer.Play();
            UpdateSubtitle();
        }

        private void Update()
        {
            UpdateSubtitle();
        }

        private void UpdateSubtitle()
        {
            float time = (float) videoPlayer.time;
            ISubtitleEntry shown = null;
            foreach (var entry in subtitles)
            {
                if (entry.AppearanceTime <= time && (shown == null || entry.AppearanceTime >= shown.AppearanceTime))
                {
                    shown = entry;
                }
            }

            float duration = shown != null && shown.Duration > 0f ? shown.Duration : DEFAULT_SUBTITLE_DURATION;
            bool visible = shown != null && time < shown.AppearanceTime + duration;
            subtitleLabel.gameObject.SetActive(visible);
            if (visible)
            {
                subtitleLabel.text = Localization.Get(shown.LocId);
            }
        }
    }
}
