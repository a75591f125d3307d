/*
 * Builds the product breakdown for one selected dish element. Init activates the list and feeds
 * the content panel a row for the element as a whole, carrying its total mass and its
 * element-level requirements. Unless the element is sashimi, that row is followed by one row per
 * ingredient with that ingredient's mass and requirements. Each row's requirement texts come from
 * DishPresentationUtils, and the panel passes each row to a product control's Show.
 */
using System;
using System.Collections.Generic;
using Pizza.GUI;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi.GUI {
    public class GUISushiDishProductList : MonoBehaviour {
        [SerializeField] private ContentPanel contentPanel;
        [SerializeField] private GameObject visibleParent;

        public void Show() {
            visibleParent.SetActive( true );
        }
        
        public void Hide() {
            visibleParent.SetActive( false );
        }

        public void Init( DishElementEvaluationData dishElementEvaluationData ) {
            // Activates this object itself, while Show and Hide only toggle visibleParent.
            gameObject.SetActive( true );
            contentPanel.UpdateView( GetControlDataCollection( dishElementEvaluationData ) );
        }

        private List<GUISushiDishProductControlData> GetControlDataCollection( DishElementEvaluationData dishElementEvaluationData ) {
            var controlDataCollection = new List<GUISushiDishProductControlData>();
            
            // The general row always comes first, which gives the list at least one row.
            controlDataCollection.Add( GetGeneral( dishElementEvaluationData ) );
            // Sashimi stops after the general row, so it never lists ingredients.
            if ( dishElementEvaluationData.DishElement.RecipeType == SushiRecipe.Type.Sashimi ) {
                return controlDataCollection;
            }
            
            var ingredientIds = new List<int>();
            // The list is filled by GetAllProductIds, and the ingredient rows follow the order it
            // returns.
            dishElementEvaluationData.DishElement.GetAllProductIds( ingredientIds );

            foreach ( int ingredientId in ingredientIds ) {
                controlDataCollection.Add( GetIngredient( dishElementEvaluationData, ingredientId ) );
            }

            return controlDataCollection;
        }

        private static GUISushiDishProductControlData GetGeneral( DishElementEvaluationData dishElementEvaluationData ) {
            int productId = dishElementEvaluationData.DishElement.ProductId;
            // Mass is truncated to an int, so for example 250.9 becomes 250.
            int productMass = (int)dishElementEvaluationData.DishElement.GetMass();
            // Uses the product group icon by default, replaced by the recipe's small icon when a
            // matched recipe id resolves.
            Sprite productSprite = WIUtils.TemporalSingleton<ProductsManager>.Me.GetProductGroup( productId ).icon;
            
            if ( dishElementEvaluationData.HasMatchedRecipe && Game.Configurations.Sushi.Recipes.TryGetSushiRecipe( dishElementEvaluationData.MatchedRecipeId, out SushiRecipe recipe ) ) {
                productSprite = recipe.SmallIcon;
            } 

            string[] passedRequirementsStrings = DishPresentationUtils.GetPassedRequirementsStrings( dishElementEvaluationData.ElementRequirements );
            string[] failedRequirementsStrings = DishPresentationUtils.GetFailedRequirementsStrings( dishElementEvaluationData.ElementRequirements );
            return new GUISushiDishProductControlData( productId, productMass, productSprite , passedRequirementsStrings, failedRequirementsStrings );
        }

        private static GUISushiDishProductControlData GetIngredient( DishElementEvaluationData dishElementEvaluationData, int productId ) {
            float productMass = dishElementEvaluationData.DishElement.GetProductMass( productId );
            Sprite productSprite = WIUtils.TemporalSingleton<ProductsManager>.Me.GetProductGroup( productId ).icon;
            
            string[] passedRequirementsStrings = Array.Empty<string>();
            string[] failedRequirementsStrings = Array.Empty<string>();
            // Ingredients with no requirements entry keep empty arrays, so their row hides both
            // requirement blocks.
            if ( dishElementEvaluationData.ProductRequirements.TryGetValue( productId, out RequirementsData requirementsData ) ) {
                passedRequirementsStrings = DishPresentationUtils.GetPassedRequirementsStrings( requirementsData );
                failedRequirementsStrings = DishPresentationUtils.GetFailedRequirementsStrings( requirementsData );
            }
            
            // Truncated like the general row, so an ingredient of 12.7 shows as 12.
            return new GUISushiDishProductControlData( productId, (int)productMass,  productSprite, passedRequirementsStrings, failedRequirementsStrings );
        }
        
        #region NESTED

        [Serializable]
        private class ContentPanel : UIContentPanel<GUISushiDishProductList, GUISushiDishProductControl, GUISushiDishProductControlData> {
            /// <summary>
            /// Show rewrites every field of the control, including the visibility of both
            /// requirement blocks.
            /// </summary>
            protected override void SetData( GUISushiDishProductControl uiElement, GUISushiDishProductControlData dataElement ) {
                uiElement.Show( dataElement );
            }
        }
        
        #endregion
    }
}
