/*
 * Lists the elements of a served dish and tracks which one the player has selected. FillWithData
 * builds one control data entry per evaluated element, using the matched recipe's small icon when
 * the recipe id resolves. It hands that list to the content panel, which refreshes each control
 * and clears its selection. Controls report clicks back through SelectTriggered, and the handler
 * marks only the clicked control selected, stores its evaluation data and raises
 * EvaluationDataSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Pizza.GUI;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi.GUI {
    public class GUISushiDishElementList : MonoBehaviour {
        [SerializeField] private ContentPanel contentPanel;
        [SerializeField] private GameObject visibleParent;

        public event Action<DishElementEvaluationData> EvaluationDataSelected;

        public DishElementEvaluationData CurrentSelectedEvaluationData { get; private set; }
        
        public void Show() {
            visibleParent.SetActive( true );
        }
        
        public void Hide() {
            visibleParent.SetActive( false );
        }

        public void FillWithData( DishInfoData dishInfoData ) {
            contentPanel.UpdateView( GetDataToShow( dishInfoData ) );
            // Cleared after the view update, since every refreshed control was just set
            // unselected.
            CurrentSelectedEvaluationData = null;
        }

        private List<GUISushiDishElementControlData> GetDataToShow( DishInfoData dishInfoData ) {
            var dataCollection = new List<GUISushiDishElementControlData>();
            var recipesConfig = Game.Configurations.Sushi.Recipes;

            foreach ( DishElementEvaluationData data in dishInfoData.DishEvaluationData.ElementEvaluationDataCollection ) {
                // If the element has no match, or its id is missing from the recipes config, the
                // entry falls back to a null icon.
                if ( data.HasMatchedRecipe && recipesConfig.TryGetSushiRecipe( data.MatchedRecipeId, out SushiRecipe recipe ) ) {
                    dataCollection.Add( new GUISushiDishElementControlData( recipe.SmallIcon, data ) );
                }
                else {
                    dataCollection.Add( new GUISushiDishElementControlData( data ) );
                }
            }

            return dataCollection;
        }

        public void SelectFirst() {
            // Goes through the control's Select, so the usual handler runs and the event fires,
            // and it throws if no element is displayed.
            contentPanel.DisplayedElements.First().Select();
        }
        
        private void DishElementControlOnSelectTriggered( GUISushiDishElementControl dishElementControl ) {
            foreach ( GUISushiDishElementControl elementControl in contentPanel.DisplayedElements ) {
                elementControl.SetSelected( elementControl == dishElementControl );
            }

            CurrentSelectedEvaluationData = dishElementControl.EvaluationData;
            EvaluationDataSelected?.Invoke( dishElementControl.EvaluationData );
        }
        
        #region NESTED

        [Serializable]
        private class ContentPanel : UIContentPanel<GUISushiDishElementList, GUISushiDishElementControl, GUISushiDishElementControlData> {
            protected override void OnElementSpawned( GUISushiDishElementControl uiElement ) {
                base.OnElementSpawned( uiElement );
                // Subscribed when a control spawns rather than in SetData, because SetData runs on
                // every refresh.
                uiElement.SelectTriggered += parentBehaviour.DishElementControlOnSelectTriggered;
            }
                
            protected override void SetData( GUISushiDishElementControl uiElement, GUISushiDishElementControlData dataElement ) {
                uiElement.Refresh( dataElement );
                uiElement.SetSelected( false );
            }
        }
        
        #endregion
    }
}
