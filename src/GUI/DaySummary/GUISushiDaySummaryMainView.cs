/*
 * Opens the end-of-day summary for one day: it closes the phone window, then refreshes the common
 * info and the dish list with the same day number.
 */
using Baking.GUI.PhoneUI;
using UnityEngine;

namespace Sushi.GUI.DaySummary
{
    public class GUISushiDaySummaryMainView : MonoBehaviour
    {
#pragma warning disable 0649
        [SerializeField] 
        private GUISushiDaySummaryCommonInfo commonInfo;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField]
        private GUISushiDaySummaryDishList dishList;
#pragma warning restore 0649

        public void Show(int day)
        {
            PhoneController.Me.HideWindow();
            commonInfo.Refresh(day);
            dishList.Refresh(day);
        }
    }
}
