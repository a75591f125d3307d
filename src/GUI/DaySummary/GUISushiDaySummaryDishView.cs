/*
 * Shows the evaluation details of one served dish: its basic info, the products of its elements
 * and, for dishes with several elements, a selectable element list. Show and Hide must alternate,
 * and each throws when called in the wrong state. Show adds the hide-button and element-selection
 * handlers and Hide removes them, so they exist only while the view is active. FillWithData then
 * sends the dish to the single-element or the multi-element product list according to its element
 * count.
 */
using System;
using Sushi.DishEvaluation;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.DaySummary
{
    public class GUISushiDaySummaryDishView : MonoBehaviour
    {
        public const string CUSTOM_SET = "DLC_Sushi_customSet";
#pragma warning disable 0649
        [SerializeField] 
        private GUISushiDishBasicInfo dishBasicInfo;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private GUISushiDishElementList elementList;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private GUISushiDishProductList singleElementProductsList;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private GUISushiDishProductList multiElementsProductsList;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private AutoLocalizedTextMeshProUGUI selectedElementNameLabel;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private Button hideButton;
#pragma warning restore 0649

        public bool IsShown => gameObject.activeSelf;

        /// <summary>
        /// Throwing on a second Show stops the button listener and the event handler from being
        /// added twice.
        /// </summary>
        public void Show()
        {
            if (IsShown)
            {
                throw new InvalidOperationException("Can't show if not hidden.");
            }

            gameObject.SetActive(true);
            hideButton.onClick.AddListener(Hide);
            elementList.EvaluationDataSelected += ElementListOnEvaluationDataSelected;
        }

        private static readonly RequirementType[] RequirementTypes =
            (RequirementType[]) Enum.GetValues(typeof(RequirementType));

        public void FillWithData(DishInfoData dishInfoData)
        {
            dishBasicInfo.FillWithData(dishInfoData);
            PrepareProductsList(dishInfoData);
            PrepareElementsList(dishInfoData);
        }

        /// <summary>
        /// Both product lists are hidden first so that at most one is shown. One element uses the
        /// single list, and two or more start the multi list on element 0. With zero elements both
        /// lists stay hidden.
        /// </summary>
        private void PrepareProductsList(DishInfoData dishInfoData)
        {
            multiElementsProductsList.Hide();
            singleElementProductsList.Hide();
            if (dishInfoData.DishEvaluationData.ElementEvaluationDataCollection.Count == 1)
            {
                singleElementProductsList.Init(dishInfoData.DishEvaluationData.ElementEvaluationDataCollection[0]);
                singleElementProductsList.Show();
            }
            else if (dishInfoData.DishEvaluationData.ElementEvaluationDataCollection.Count > 1)
            {
                multiElementsProductsList.Init(dishInfoData.DishEvaluationData.ElementEvaluationDataCollection[0]);
                multiElementsProductsList.Show();
            }
        }

        /// <summary>
        /// Any count other than exactly one, zero included, fills and shows the element list and
        /// selects its first entry.
        /// </summary>
        private void PrepareElementsList(DishInfoData dishInfoData)
        {
            if (dishInfoData.DishEvaluationData.ElementEvaluationDataCollection.Count == 1)
            {
                elementList.Hide();
            }
            else
            {
                elementList.FillWithData(dishInfoData);
                elementList.Show();
                elementList.SelectFirst();
            }
        }

        public void Hide()
        {
            if (!IsShown)
            {
                throw new InvalidOperationException("Can't hide if not shown.");
            }

            gameObject.SetActive(false);
            hideButton.onClick.RemoveListener(Hide);
            elementList.EvaluationDataSelected -= ElementListOnEvaluationDataSelected;
        }

        /// <summary>
        /// The label receives the matched recipe's name localization id, or the custom-set id when
        /// no recipe matched. The multi-element product list is then reinitialized for the chosen
        /// element.
        /// </summary>
        private void ElementListOnEvaluationDataSelected(DishElementEvaluationData evaluationData)
        {
            if (evaluationData.HasMatchedRecipe)
            {
                selectedElementNameLabel.text =
                    Game.Configurations.Sushi.Recipes.GetSushiRecipe(evaluationData.MatchedRecipeId).RecipeNameLocId;
            }
            else
            {
                selectedElementNameLabel.text = CUSTOM_SET;
            }

            multiElementsProductsList.Init(evaluationData);
            multiElementsProductsList.Show();
        }
    }
}
