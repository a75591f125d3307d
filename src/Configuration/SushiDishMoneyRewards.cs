/*
 * Holds the money reward values per sushi type, set in the inspector. It mirrors the experience
 * rewards field for field and adds a reward list keyed by addon type. Nigiri and maki each hold
 * requirement flags to check for art mistakes and a penalty value. Maki and addon rewards are
 * found by searching lists, not dictionaries, so lookups scan the list in order.
 */
using System;
using System.Collections.Generic;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiDishMoneyRewards
    {
        [Header("Sashimi")]
#pragma warning disable 0649
        [SerializeField]
        private float sashimiBaseReward;
#pragma warning restore

        [Header("Nigiri")]
#pragma warning disable 0649
        [SerializeField]
        private float nigiriBaseReward;
#pragma warning restore

#pragma warning disable 0649
        [SerializeField]
        private float nigiriWasabiReward;
#pragma warning restore

#pragma warning disable 0649
        [SerializeField]
        [EnumFlag]
        private RequirementType nigiriCheckingMistakesInArt;
#pragma warning restore

#pragma warning disable 0649
        [SerializeField]
        private float nigiriMistakeInArtRewardPenalty;
#pragma warning restore

        [Header("Maki")]
#pragma warning disable 0649
        [SerializeField]
        private List<SushiMakiFloatPair> makiRewardPerSize;
#pragma warning restore

#pragma warning disable 0649
        [SerializeField]
        private float makiWithTempuraProductReward;
#pragma warning restore

#pragma warning disable 0649
        [SerializeField]
        private float makiThermalProcessedProductReward;
#pragma warning restore

#pragma warning disable 0649
        [SerializeField]
        [EnumFlag]
        private RequirementType makiCheckingMistakesInArt;
#pragma warning restore

#pragma warning disable 0649
        [SerializeField]
        private float makiMistakeInArtRewardPenalty;
#pragma warning restore

        /// <summary>
        /// Entries are matched by key in list order, so if an addon type appears twice only its
        /// first entry is ever used.
        /// </summary>
        [Header("Addons")]
#pragma warning disable 0649
        [SerializeField]
        private List<SushiAddonTypeFloatPair> addonTypeRewards;
#pragma warning restore

        public float SashimiBaseReward => sashimiBaseReward;

        public float NigiriBaseReward => nigiriBaseReward;
        public float NigiriWasabiReward => nigiriWasabiReward;
        public RequirementType NigiriCheckingMistakesInArt => nigiriCheckingMistakesInArt;
        public float NigiriMistakeInArtRewardPenalty => nigiriMistakeInArtRewardPenalty;

        public IReadOnlyList<SushiMakiFloatPair> MakiRewardPerSize => makiRewardPerSize;
        public float MakiWithTempuraProductReward => makiWithTempuraProductReward;
        public float MakiThermalProcessedProductReward => makiThermalProcessedProductReward;
        public RequirementType MakiCheckingMistakesInArt => makiCheckingMistakesInArt;
        public float MakiMistakeInArtRewardPenalty => makiMistakeInArtRewardPenalty;
        public IReadOnlyList<SushiAddonTypeFloatPair> AddonTypeRewards => addonTypeRewards;

        /// <summary>
        /// A size with no entry yields false and a reward of 0; when several entries match, the
        /// first one wins.
        /// </summary>
        public bool TryGetRewardByMakiSize(MakiSize makiSize, out float reward)
        {
            var pair = makiRewardPerSize.Find(x => x.Key == makiSize);
            reward = pair?.Value ?? 0;
            return pair != null;
        }

        /// <summary>
        /// Works like the maki lookup: it returns false and 0 when the addon type has no entry, so
        /// callers can tell a missing addon apart from a configured reward of 0.
        /// </summary>
        public bool TryGetRewardByAddonType(SushiAddonType addonType, out float reward)
        {
            var pair = addonTypeRewards.Find(x => x.Key == addonType);
            reward = pair?.Value ?? 0;
            return pair != null;
        }
    }
}
