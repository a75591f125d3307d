/*
 * Dish evaluation settings: the score thresholds of each customer rating, the experience and money
 * rewards, the addons' products, and the loc ids of the passed and failed requirement texts.
 */
using System;
using System.Collections.Generic;
using LanleTix;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiDishEvaluationConfiguration
    {
        [SerializeField] private SushiDishEvaluationConfigurationData configData = new SushiDishEvaluationConfigurationData();
        [SerializeField] private SushiDishEvaluationStrings strings = new SushiDishEvaluationStrings();

        public SushiDishEvaluationConfigurationData ConfigData => configData;
        public SushiDishEvaluationStrings Strings => strings;
    }

    [Serializable]
    public class SushiDishEvaluationConfigurationData
    {
        /// <summary>
        /// The lowest score of each rating.
        /// </summary>
        [SerializeField] private List<SushiDishRatingFloatPair> ratingThresholds = new List<SushiDishRatingFloatPair>();
        [SerializeField] private SushiDishExpRewards expRewards = new SushiDishExpRewards();
        [SerializeField] private SushiDishMoneyRewards moneyRewards = new SushiDishMoneyRewards();
        /// <summary>
        /// The product of each addon: a part of it on a plate is an addon, not a piece of the dish.
        /// </summary>
        [SerializeField] private List<SushiAddonTypeIntPair> addonProducts = new List<SushiAddonTypeIntPair>();

        public SushiDishExpRewards ExpRewards => expRewards;
        public SushiDishMoneyRewards MoneyRewards => moneyRewards;

        /// <summary>
        /// The highest rating whose threshold the score reaches, or the lowest rating when none is.
        /// </summary>
        public DishRating GetCustomerRating(float score)
        {
            DishRating rating = default;
            foreach (var threshold in ratingThresholds)
            {
                if (score >= threshold.Value && threshold.Key > rating)
                {
                    rating = threshold.Key;
                }
            }

            return rating;
        }

        public bool TryGetAddonType(int productId, out SushiAddonType addonType)
        {
            var pair = addonProducts.Find(x => x.Value == productId);
            addonType = pair?.Key ?? default;
            return pair != null;
        }
    }

    [Serializable]
    public class SushiDishEvaluationStrings
    {
        [SerializeField] private List<RequirementLocIdPair> passedRequirements = new List<RequirementLocIdPair>();
        [SerializeField] private List<RequirementLocIdPair> failedRequirements = new List<RequirementLocIdPair>();

        public bool TryGetPassedRequirementLocId(RequirementType requirementType, out string locId)
        {
            return TryGetLocId(passedRequirements, requirementType, out locId);
        }

        public bool TryGetFailedRequirementLocId(RequirementType requirementType, out string locId)
        {
            return TryGetLocId(failedRequirements, requirementType, out locId);
        }

        private static bool TryGetLocId(List<RequirementLocIdPair> pairs, RequirementType requirementType, out string locId)
        {
            locId = pairs.Find(x => x.Key == requirementType)?.Value;
            return locId != null;
        }

        [Serializable]
        public class RequirementLocIdPair : SerializablePair<RequirementType, string>
        {
        }
    }

    [Serializable]
    public class SushiMakiFloatPair : SerializablePair<MakiSize, float>
    {
    }

    [Serializable]
    public class SushiAddonTypeIntPair : SerializablePair<SushiAddonType, int>
    {
    }
}

namespace Sushi
{
    /// <summary>
    /// Customer ratings in ascending order.
    /// </summary>
    public enum DishRating
    {
        Bad,
        Poor,
        Good,
        Great,
        Perfect,
    }

    public enum MakiSize
    {
        Small,
        Medium,
        Large,
    }

    public enum SushiAddonType
    {
        Wasabi,
        Ginger,
        SoySauce,
    }

    /// <summary>
    /// Marks a flags enum field for the inspector's multi-select drawer.
    /// </summary>
    public class EnumFlagAttribute : PropertyAttribute
    {
    }
}
