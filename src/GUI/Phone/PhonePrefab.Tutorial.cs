/*
 * The tutorial app's view as the phone prefab holds it: a video player and a subtitle label.
 */
using System.Collections.Generic;
using Baking.GUI.PhoneUI;
using Sushi.GUI.Phone.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

namespace Sushi.GUI.Phone
{
    public static partial class PhonePrefab
    {
        static partial void BuildTutorialViews(TutorialApp app)
        {
            var view = View<TutorialAppView>(app);
            GameObject viewObject = view.gameObject;
            EngineHost.SetField(view, "videoPlayer", Child(viewObject, "Video").AddComponent<VideoPlayer>());
            EngineHost.SetField(view, "subtitleLabel", Child(viewObject, "Subtitle").AddComponent<TextMeshProUGUI>());
            EngineHost.SetField(app, "views", new List<MobileAppView> { view });
        }
    }
}
