/*
 * Controls one selectable icon in a dish's element list, along with the data it is filled with.
 * Clicks on its button raise SelectTriggered with the control itself instead of changing its own
 * state. The owning list then calls SetSelected on every control, which keeps the selection
 * exclusive. Refresh stores the evaluation data so the list can read it back on selection.
 */
using System;
using CS.GUI;
using Sushi.DishEvaluation;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI {
    public class GUISushiDishElementControl : MonoBehaviour {
        [SerializeField] private Image iconImage;
        [SerializeField] private ExtendableButton selectButton;
        
        public event Action<GUISushiDishElementControl> SelectTriggered;

        public DishElementEvaluationData EvaluationData { get; private set; }
        public bool IsSelected { get; private set; }
        
        /// <summary>
        /// Only announces the request, and IsSelected changes when the owner calls SetSelected.
        /// </summary>
        public void Select() {
            SelectTriggered?.Invoke( this );
        }
        
        public void SetSelected( bool selected ) {
            IsSelected = selected;
            selectButton.SetPreset( IsSelected ? 1 : 0, false ); // 1 is the index of a "Selected" preset
        }
        
        public void Refresh( GUISushiDishElementControlData data ) {
            Refresh( iconSprite: data.iconSprite, evaluationData: data.evaluationData );
        }

        public void Refresh( Sprite iconSprite, DishElementEvaluationData evaluationData ) {
            iconImage.sprite = iconSprite;
            EvaluationData = evaluationData;
        }

        #region MONO

        /// <summary>
        /// Paired with the removal in OnDestroy, so the button holds no handler past this control's
        /// lifetime.
        /// </summary>
        private void Awake() {
            selectButton.onClick.AddListener( SelectButtonOnClick );
        }

        private void OnDestroy() {
            selectButton.onClick.RemoveListener( SelectButtonOnClick );
        }

        private void SelectButtonOnClick() {
            Select();
        }

        #endregion
    }

    public struct GUISushiDishElementControlData {
        public readonly Sprite iconSprite;
        public readonly DishElementEvaluationData evaluationData;
        
        /// <summary>
        /// Used for elements without a matched recipe, so the icon stays null.
        /// </summary>
        public GUISushiDishElementControlData( DishElementEvaluationData evaluationData ) {
            this.iconSprite = null;
            this.evaluationData = evaluationData;
        }
        
        public GUISushiDishElementControlData( Sprite iconSprite, DishElementEvaluationData evaluationData ) {
            this.iconSprite = iconSprite;
            this.evaluationData = evaluationData;
        }
    }
}
