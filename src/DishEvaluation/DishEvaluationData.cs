/*
 * What a dish evaluation produces: for each element of the dish, the recipe it matched and which
 * requirements were checked and failed, for the element as a whole and per ingredient; and the
 * dish's score from 0 to 1.
 */
using System;
using System.Collections.Generic;

namespace Sushi.DishEvaluation
{
    /// <summary>
    /// The checks an evaluation makes; Shape and Placement are the art checks.
    /// </summary>
    [Flags]
    public enum RequirementType
    {
        None = 0,
        Recipe = 1 << 0,
        ProductQuantity = 1 << 1,
        Shape = 1 << 2,
        Placement = 1 << 3,
    }

    [Serializable]
    public class RequirementsData
    {
        public RequirementType checkedRequirements;
        public RequirementType failedRequirements;

        public bool RequirementWasChecked(RequirementType requirementType) => (checkedRequirements & requirementType) != 0;

        public bool RequirementCheckFailed(RequirementType requirementType) => (failedRequirements & requirementType) != 0;

        public void SetChecked(RequirementType requirementType, bool passed)
        {
            checkedRequirements |= requirementType;
            if (!passed)
            {
                failedRequirements |= requirementType;
            }
        }
    }

    /// <summary>
    /// One piece of a dish as the evaluation sees it: its products with their grams, the art
    /// mistakes made on it, and whether an added ingredient matches.
    /// </summary>
    public interface ISushiDishElement
    {
        SushiRecipe.Type RecipeType { get; }
        int ProductId { get; }
        RequirementType ArtMistakes { get; }
        bool HasIngredient(Predicate<ProductPartStats> match);
        float GetMass();
        void GetAllProductIds(List<int> productIds);
        float GetProductMass(int productId);
    }

    public class DishElementEvaluationData
    {
        public DishElementEvaluationData(ISushiDishElement dishElement, int? matchedRecipeId)
        {
            DishElement = dishElement;
            HasMatchedRecipe = matchedRecipeId.HasValue;
            MatchedRecipeId = matchedRecipeId ?? -1;
        }

        public ISushiDishElement DishElement { get; }
        public bool HasMatchedRecipe { get; }
        public int MatchedRecipeId { get; }
        public RequirementsData ElementRequirements { get; } = new RequirementsData();
        public Dictionary<int, RequirementsData> ProductRequirements { get; } = new Dictionary<int, RequirementsData>();
    }

    public class DishEvaluationData
    {
        public DishEvaluationData(float score, IReadOnlyList<DishElementEvaluationData> elementEvaluationDataCollection)
        {
            Score = score;
            ElementEvaluationDataCollection = elementEvaluationDataCollection;
        }

        public float Score { get; }
        public IReadOnlyList<DishElementEvaluationData> ElementEvaluationDataCollection { get; }
    }
}
