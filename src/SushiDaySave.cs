/*
 * The day's and the player's part of the save: the day number, its phase and the phase's time,
 * the day's record and the served dishes that the day summary lists, the cash, and the sushi
 * player stats (level, experience, belt, points). The start registers it as a unique saveable; a
 * load puts the day back without announcing a phase change, so that the guests loaded after it
 * find their phase going on.
 */
using System;
using System.Collections.Generic;
using Sushi.DataArchive;

namespace Sushi
{
    [Serializable]
    public class SushiDaySave : ISaveable, ISavePack
    {
        public int day;
        public SushiDayPhase phase;
        public float phaseTime;
        public DayData dayData;
        public List<DishServeSave> dishes;
        public float cash;
        public int level;
        public int exp;
        public MasteryBelt belt;
        public int gachaPoints;

        public bool SaveInDefaultSave => false;
        /// <summary>
        /// Above the containers' 1, so that the day is back before anything else is loaded.
        /// </summary>
        public int SavePriority => 2;

        public ISavePack SaveYourself()
        {
            SushiGameService service = Game.CurrentSushiGameService;
            return new SushiDaySave
            {
                day = service.DayFlow.CurrentDay,
                phase = service.SushiTime.CurrentPhase,
                phaseTime = service.SushiTime.CurrentPhaseTime,
                dayData = service.DataArchive.CurrentDayData,
                dishes = service.DishServe.Save(),
                cash = PlayerStats.Me.Cash,
                level = service.PlayerStats.CurrentLevel,
                exp = service.PlayerStats.AccumulatedExp,
                belt = service.PlayerStats.AchievedBelt,
                gachaPoints = service.PlayerStats.GachaPoints,
            };
        }

        /// <summary>
        /// The cash is set before the day's record, which then replaces what the change recorded.
        /// </summary>
        public void AfterLoad()
        {
            SushiGameService service = Game.CurrentSushiGameService;
            service.DayFlow.CurrentDay = day;
            service.SushiTime.CurrentPhase = phase;
            service.SushiTime.CurrentPhaseTime = phaseTime;
            PlayerStats.Me.ChangeCash(cash - PlayerStats.Me.Cash, PlayerStats.CashType.DUMMY);
            service.DataArchive.CurrentDayData.Dishes = dayData.Dishes;
            service.DataArchive.CurrentDayData.Money = dayData.Money;
            service.DishServe.Load(dishes);
            service.PlayerStats.CurrentLevel = level;
            service.PlayerStats.AccumulatedExp = exp;
            service.PlayerStats.AchievedBelt = belt;
            service.PlayerStats.GachaPoints = gachaPoints;
        }
    }
}
