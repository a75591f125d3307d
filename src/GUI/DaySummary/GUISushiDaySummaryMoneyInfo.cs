/*
 * Fills the money panel of the day summary from a day's archive data: total profit, expenses, and
 * the money earned from special orders and from regular dishes. The two customer totals are
 * recomputed by looking up each served dish's serve result, summing the float rewards and flooring
 * the total once.
 */
using Sushi.DataArchive;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.DaySummary
{
    public class GUISushiDaySummaryMoneyInfo : MonoBehaviour
    {
#pragma warning disable 0649
        [SerializeField]
        private TMP_Text specialCustomerProfitLabel;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private TMP_Text regularCustomerProfitLabel;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private TMP_Text expensesLabel;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private TMP_Text profitLabel;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField] 
        private Color moneyDefaultLabelColor;
#pragma warning restore 0649
        
#pragma warning disable 0649
        [SerializeField] 
        private Color moneyNegativeLabelColor;
#pragma warning restore 0649

        /// <summary>
        /// Expenses are added to income, not subtracted: income 120.7 and expenses -40.2 give
        /// FloorToInt(80.5) = 80, shown in the default color. Flooring rounds down, so expenses of
        /// -40.2 show as -41 in the negative color.
        /// </summary>
        public void Refresh(DayData dayData)
        {
            var profitValue = Mathf.FloorToInt(dayData.Money.Income + dayData.Money.Expenses);
            profitLabel.color = profitValue >= 0 ? moneyDefaultLabelColor : moneyNegativeLabelColor;
            profitLabel.text = profitValue.ToString();

            var expensesValue = Mathf.FloorToInt(dayData.Money.Expenses);
            expensesLabel.color = expensesValue >= 0 ? moneyDefaultLabelColor : moneyNegativeLabelColor;
            expensesLabel.text = expensesValue.ToString();

            specialCustomerProfitLabel.text = CalculateServedOrderMoneyReward(dayData.Dishes).ToString();
            regularCustomerProfitLabel.text = CalculateServedRegularDishesMoneyReward(dayData.Dishes).ToString();
        }

        /// <summary>
        /// Summing floats and flooring once keeps the fractions: rewards of 2.6 and 3.6 give 6,
        /// whereas flooring each reward first would give 5. Ids without a serve result add nothing
        /// to the total.
        /// </summary>
        private int CalculateServedOrderMoneyReward(DayDishesData dayDishesData)
        {
            var reward = 0f;
            foreach (var orderId in dayDishesData.OrderIds)
            {
                if (Game.CurrentSushiGameService.DishServe.TryFindOrderDishServeResult(orderId, out var serveResult))
                {
                    reward += serveResult.MoneyReward;
                }
            }

            return Mathf.FloorToInt(reward);
        }

        private int CalculateServedRegularDishesMoneyReward(DayDishesData dayDishesData)
        {
            var reward = 0f;
            foreach (var dishId in dayDishesData.RegularDishIds)
            {
                if (Game.CurrentSushiGameService.DishServe.TryFindRegularDishServeResult(dishId, out var serveResult))
                {
                    reward += serveResult.MoneyReward;
                }
            }

            return Mathf.FloorToInt(reward);
        }
    }
}
