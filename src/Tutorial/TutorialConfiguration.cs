/*
 * Describes one video tutorial as set in the inspector: its id, category, display order within
 * that category, list thumbnail, video clip and timed subtitles. The localization id is derived
 * from the id, so id 7 gives DLC_Sushi_Tutorial_Entry_7. The thumbnail and video are kept as
 * asset-bundle references and loaded only when read.
 */
using System;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;
using UnityEngine.Video;

namespace Sushi.Tutorial
{
    [Serializable]
    public class TutorialConfiguration
    {
#pragma warning disable 0649
        [SerializeField]
        private string editorName;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField]
        private int id;
#pragma warning restore 0649

#pragma warning disable 0649
        /// <summary>
        /// The field stores a plain category id; the selector attribute only marks it for a custom
        /// inspector drawer.
        /// </summary>
        [TutorialCategorySelector]
        [SerializeField]
        private int categoryId;
#pragma warning restore 0649

#pragma warning disable 0649
        [Tooltip("Display order within category")]
        [SerializeField]
        private int order;
#pragma warning restore 0649

#pragma warning disable 0649
        [Tooltip("An image displayed in list when video is not playing")]
        [SerializeField]
        private AssetBundleAssetReference thumbnailReference;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField]
        private AssetBundleAssetReference videoReference;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField]
        private List<TutorialSubtitleEntry> subtitles;
#pragma warning restore 0649

        public string EditorName => editorName;
        public int Id => id;
        public int CategoryId => categoryId;
        public int Order => order;

        public string LocalizationId => GetLocId(id);
        
        /// <summary>
        /// Each read of these two properties calls LoadAsset on the reference again; the asset is
        /// not cached here.
        /// </summary>
        public Sprite Thumbnail => thumbnailReference.LoadAsset<Sprite>();
        public VideoClip Video => videoReference.LoadAsset<VideoClip>();
        public IReadOnlyList<TutorialSubtitleEntry> Subtitles => subtitles;

        public static string GetLocId(int id)
        {
            return $"DLC_Sushi_Tutorial_Entry_{id}";
        }
    }
}
