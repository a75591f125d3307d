/*
 * Holds the experience reward values per sushi type, set in the inspector. These are the base
 * rewards for sashimi and nigiri, a nigiri wasabi bonus, per-size maki rewards and two maki
 * product bonuses. Nigiri and maki also each have a set of requirement flags checked for art
 * mistakes, with a penalty value. The class only stores and exposes these values; the per-size
 * lookup is its one piece of logic.
 */
using System;
using System.Collections.Generic;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiDishExpRewards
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
        /// <summary>
        /// A flags value: the EnumFlag inspector lets several requirement types be selected at
        /// once.
        /// </summary>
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

        /// <summary>
        /// Returns the first entry whose key matches. With no match the reward is 0 and the result
        /// is false, so a missing size can be told apart from a configured reward of 0.
        /// </summary>
        public bool TryGetRewardByMakiSize(MakiSize makiSize, out float reward)
        {
            var pair = makiRewardPerSize.Find(x => x.Key == makiSize);
            reward = pair?.Value ?? 0;
            return pair != null;
        }
    }
}
