/*
 * The record of each day: the dishes served (special orders and regular dishes) and the money
 * earned and spent. Cash the player gains counts as income of the current day, cash spent as its
 * (negative) expenses.
 */
using System;
using System.Collections.Generic;

namespace Sushi.DataArchive
{
    public class SushiDataArchive
    {
        private readonly Dictionary<int, DayData> days = new Dictionary<int, DayData>();
        private readonly DayFlow dayFlow;

        public SushiDataArchive(DayFlow dayFlow)
        {
            this.dayFlow = dayFlow;
        }

        public DayData CurrentDayData => GetDayData(dayFlow.CurrentDay);

        public DayData GetDayData(int day)
        {
            if (!days.TryGetValue(day, out DayData dayData))
            {
                days[day] = dayData = new DayData();
            }

            return dayData;
        }

        public void Initialize(PlayerStats playerStats)
        {
            playerStats.OnCashChanged += OnCashChanged;
        }

        private void OnCashChanged(float amount, PlayerStats.CashType cashType)
        {
            if (amount >= 0f)
            {
                CurrentDayData.Money.Income += amount;
            }
            else
            {
                CurrentDayData.Money.Expenses += amount;
            }
        }
    }

    [Serializable]
    public class DayData
    {
        public DayDishesData Dishes = new DayDishesData();
        public DayMoneyData Money = new DayMoneyData();
    }

    [Serializable]
    public class DayDishesData
    {
        public List<int> OrderIds = new List<int>();
        public List<int> RegularDishIds = new List<int>();
    }

    [Serializable]
    public class DayMoneyData
    {
        public float Income;
        public float Expenses;
    }
}
