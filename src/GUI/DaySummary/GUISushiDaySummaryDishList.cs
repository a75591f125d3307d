/*
 * Builds the list of dishes served on one day and feeds it to a content panel of selectable rows,
 * with a detail view that opens for the chosen row. Refresh reads the day's archive and turns each
 * served special order and each regular dish into a DishInfoData using its dish-serve result. It
 * shows the header only when at least one dish was served. Each spawned row raises SelectTriggered
 * back into this class, which highlights that row alone and fills the detail view with the row's
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi.GUI.DaySummary
{
    public class GUISushiDaySummaryDishList : MonoBehaviour
    {
        private const string ORDINARY_CUSTOMER_LOC_ID = "DLC_Sushi_ordinaryCustomer";
        private const string SPECIAL_CUSTOMER_LOC_ID = "DLC_Sushi_specialCustomer";
#pragma warning disable 0649
        [SerializeField] 
        private ContentPanel contentPanel;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private GameObject headerObject;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private GUISushiDaySummaryDishView dishView;
#pragma warning restore 0649

        /// <summary>
        /// Any open detail view is closed here because the rows are rebuilt, and the panel's
        /// SetData clears every row's selection, so no row would match what the view shows.
        /// </summary>
        public void Refresh(int day)
        {
            var dayData = Game.CurrentSushiGameService.DataArchive.GetDayData(day);
            var dataToShow = GetDataToShow(dayData);
            headerObject.SetActive(dataToShow.Count > 0);
            contentPanel.UpdateView(dataToShow);
            if (dishView.IsShown)
            {
                dishView.Hide();
            }
        }

        /// <summary>
        /// Special orders are added first and regular dishes after them, so order rows always sit
        /// above regular rows in the list.
        /// </summary>
        private List<DishInfoData> GetDataToShow(DataArchive.DayData dayData)
        {
            var result = new List<DishInfoData>();
            result.AddRange(GetOrderDishDataCollection(dayData));
            if (GetRegularDishDataCollection(dayData) != null)
            {
                result.AddRange(GetRegularDishDataCollection(dayData));
            }

            return result;
        }

        /// <summary>
        /// A row is added only for orders whose serve result is found; the order data and duration
        /// lookups are not checked. The duration is rounded up, so 12.1 seconds shows as 13. The
        /// money reward is cast to int, which truncates, so 14.9 becomes 14.
        /// </summary>
        private List<DishInfoData> GetOrderDishDataCollection(DataArchive.DayData dayData)
        {
            var dishData = new List<DishInfoData>();
            foreach (var servedOrderId in dayData.Dishes.OrderIds)
            {
                Game.CurrentSushiGameService.Orders.TryGetOrderData(servedOrderId, out var sushiOrderData);
                Game.CurrentSushiGameService.Orders.TryGetOrderDuration(servedOrderId, out var orderDuration);
                if (Game.CurrentSushiGameService.DishServe.TryFindOrderDishServeResult(servedOrderId,
                    out var orderDishServeResult))
                {
                    dishData.Add(new DishInfoData(sushiOrderData.Set.LocalizationId, SPECIAL_CUSTOMER_LOC_ID,
                        orderDishServeResult.ExpReward, (int)orderDishServeResult.MoneyReward,
                        Mathf.CeilToInt(orderDuration),
                        sushiOrderData.Set.SmallIcon, orderDishServeResult.DishEvaluationData));
                }
            }

            return dishData;
        }

        /// <summary>
        /// Regular dishes carry no duration (null) and take their name id and sprite from the serve
        /// result. A dish with no serve result is logged and skipped, so it adds no row.
        /// </summary>
        private List<DishInfoData> GetRegularDishDataCollection(DataArchive.DayData dayData)
        {
            var dishData = new List<DishInfoData>();
            foreach (var dishId in dayData.Dishes.RegularDishIds)
            {
                if (!Game.CurrentSushiGameService.DishServe.TryFindRegularDishServeResult(dishId,
                    out var regularDishServeResult))
                {
                    Debug.LogError("hotfix, something went wrong, continue");
                    continue;
                }

                var dishLocId = regularDishServeResult.GetDishLocId();
                var dishSprite = regularDishServeResult.GetDishSprite();
                dishData.Add(new DishInfoData(dishLocId, ORDINARY_CUSTOMER_LOC_ID,
                    regularDishServeResult.ExpReward, (int)regularDishServeResult.MoneyReward, null, dishSprite,
                    regularDishServeResult.DishEvaluationData));
            }

            return dishData;
        }

        /// <summary>
        /// Marks only the clicked row as selected and opens the detail view if it is closed, then
        /// fills it. Show runs before FillWithData so that the view's element-selection handler is
        /// already subscribed when FillWithData selects the first element.
        /// </summary>
        private void DishesElementOnSelectTriggered(GUISushiDaySummaryDishControl element)
        {
            foreach (var displayedElement in contentPanel.DisplayedElements)
            {
                displayedElement.SetSelected(displayedElement == element);
            }

            if (!dishView.IsShown)
            {
                dishView.Show();
            }

            dishView.FillWithData(element.Data);
        }

#pragma warning disable 0649
        [Serializable]
        private class ContentPanel : UIContentPanel<GUISushiDaySummaryDishList, GUISushiDaySummaryDishControl,
            DishInfoData>
        {
            /// <summary>
            /// Each row is subscribed once, when it is spawned, rather than on every data
            /// assignment, and it starts unselected.
            /// </summary>
            protected override void OnElementSpawned(GUISushiDaySummaryDishControl uiElement)
            {
                base.OnElementSpawned(uiElement);
                uiElement.SetSelected(false);
                uiElement.SelectTriggered += parentBehaviour.DishesElementOnSelectTriggered;
            }

            /// <summary>
            /// Selection is cleared on every data assignment, so a refreshed list never keeps a
            /// highlight from earlier data.
            /// </summary>
            protected override void SetData(GUISushiDaySummaryDishControl uiElement, DishInfoData dataElement)
            {
                uiElement.SetSelected(false);
                uiElement.Show(dataElement);
            }
        }
#pragma warning restore 0649
    }
}
