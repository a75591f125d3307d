/*
 * The player's sushi progression: level, experience towards the next level, the achieved mastery
 * belt and the gacha points. Experience that fills a level levels up and grants that level's
 * rewards; a new belt is announced through BeltAwarded and marks the suppliers it unlocks as new.
 * Reaching the maximum level unlocks the gacha points shop and marks its button as new.
 */
using System;
using System.Collections.Generic;

namespace Sushi
{
    public class SushiPlayerStats
    {
        private readonly List<Action> whenInitialized = new List<Action>();
        private int gachaPoints;

        public event Action<MasteryBelt> BeltAwarded;
        public event Action<int> GachaPointsChanged;

        public bool Initialized { get; private set; }
        public int CurrentLevel { get; internal set; }
        public int AccumulatedExp { get; internal set; }
        public MasteryBelt AchievedBelt { get; internal set; }

        public int GachaPoints
        {
            get => gachaPoints;
            set
            {
                gachaPoints = value;
                GachaPointsChanged?.Invoke(value);
            }
        }

        public void Initialize()
        {
            Initialized = true;
            var actions = new List<Action>(whenInitialized);
            whenInitialized.Clear();
            actions.ForEach(x => x());
        }

        public void PerformWhenInitialized(Action action)
        {
            if (Initialized)
            {
                action();
            }
            else
            {
                whenInitialized.Add(action);
            }
        }

        public bool IsMaxLevel() => CurrentLevel >= Game.Configurations.Sushi.Progression.MaxLevel;

        public void AddExperience(int exp)
        {
            var progression = Game.Configurations.Sushi.Progression;
            AccumulatedExp += exp;
            while (progression.TryGetRequiredExpForNext(CurrentLevel, out int required) && AccumulatedExp >= required)
            {
                AccumulatedExp -= required;
                CurrentLevel++;
                if (progression.TryGetRewards(CurrentLevel, out var rewards))
                {
                    GachaPoints += rewards.GachaPoints;
                    if (rewards.AwardedBelt > AchievedBelt)
                    {
                        AwardBelt(rewards.AwardedBelt);
                    }
                }

                if (IsMaxLevel())
                {
                    Game.CurrentSushiGameService.Notifications.AddBadge(BadgeType.Other, GUI.Phone.Gacha.ShopUnlockedBadgeController.BADGE_ID);
                }
            }
        }

        private void AwardBelt(MasteryBelt belt)
        {
            AchievedBelt = belt;
            foreach (var supplier in Game.Configurations.Sushi.Progression.Suppliers)
            {
                if (supplier.Belt == belt)
                {
                    Game.CurrentSushiGameService.Notifications.AddBadge(BadgeType.Supplier, supplier.Id);
                }
            }

            BeltAwarded?.Invoke(belt);
        }
    }
}
