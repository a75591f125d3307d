/*
 * Player progression: the experience each level needs, the rewards of reaching a level (a mastery
 * belt, gacha points), the colour of each belt, the fish suppliers and the belt that unlocks each
 * of them, and the gacha shop settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiProgressionConfiguration : global::Configuration.SushiProgressionConfigurationNode
    {
        /// <summary>
        /// Index i holds level i: the experience needed to leave it and the rewards of reaching it.
        /// </summary>
        [SerializeField] private List<Level> levels = new List<Level>();
        [SerializeField] private List<BeltColor> beltColors = new List<BeltColor>();
        [SerializeField] private List<FishSupplier> suppliers = new List<FishSupplier>();
        [SerializeField] private GachaConfig gacha = new GachaConfig();

        public GachaConfig Gacha => gacha;
        public IReadOnlyList<FishSupplier> Suppliers => suppliers;
        public int MaxLevel => levels.Count - 1;

        public MasteryBelt MaxBelt
        {
            get
            {
                var belt = MasteryBelt.None;
                foreach (var level in levels)
                {
                    if (level.rewards.AwardedBelt > belt)
                    {
                        belt = level.rewards.AwardedBelt;
                    }
                }

                return belt;
            }
        }

        public Color GetBeltColor(MasteryBelt belt)
        {
            return beltColors.Find(x => x.belt == belt)?.color ?? Color.clear;
        }

        public bool TryGetBeltBySupplier(int supplierId, out MasteryBelt belt)
        {
            var supplier = suppliers.Find(x => x.Id == supplierId);
            belt = supplier?.Belt ?? MasteryBelt.None;
            return supplier != null;
        }

        public bool TryGetRequiredExpForNext(int level, out int exp)
        {
            bool found = level >= 0 && level < MaxLevel;
            exp = found ? levels[level].requiredExpForNext : 0;
            return found;
        }

        public bool TryGetRewards(int level, out LevelRewards rewards)
        {
            bool found = level >= 0 && level <= MaxLevel;
            rewards = found ? levels[level].rewards : null;
            return found;
        }

        [Serializable]
        private class Level
        {
            public int requiredExpForNext;
            public LevelRewards rewards = new LevelRewards();
        }

        [Serializable]
        public class LevelRewards
        {
            [SerializeField] private MasteryBelt awardedBelt;
            [SerializeField] private int gachaPoints;

            public MasteryBelt AwardedBelt => awardedBelt;
            public int GachaPoints => gachaPoints;
        }

        [Serializable]
        private class BeltColor
        {
            public MasteryBelt belt;
            public Color color;
        }
    }
}

namespace Configuration
{
    /// <summary>
    /// Base of the progression configuration's nodes; the gacha shop settings are one.
    /// </summary>
    [Serializable]
    public abstract class SushiProgressionConfigurationNode
    {
        [Serializable]
        public class GachaConfig
        {
            [SerializeField] private int minBuyAmount;
            [SerializeField] private int maxBuyAmount;
            [SerializeField] private int bigBuyAmount;
            [SerializeField] private int mediumBuyAmount;
            [SerializeField] private int smallBuyAmount;
            [SerializeField] private int pointPrice;

            public int MinBuyAmount => minBuyAmount;
            public int MaxBuyAmount => maxBuyAmount;
            public int BigBuyAmount => bigBuyAmount;
            public int MediumBuyAmount => mediumBuyAmount;
            public int SmallBuyAmount => smallBuyAmount;
            public int PointPrice => pointPrice;
        }
    }
}

namespace Sushi
{
    /// <summary>
    /// Mastery belts in the order they are earned.
    /// </summary>
    public enum MasteryBelt
    {
        None,
        White,
        Yellow,
        Orange,
        Green,
        Blue,
        Brown,
        Black,
    }

    public static class MasteryBeltExtensions
    {
        /// <summary>
        /// A belt is contained in every belt at or above it.
        /// </summary>
        public static bool IsContainedIn(this MasteryBelt belt, MasteryBelt achievedBelt)
        {
            return belt <= achievedBelt;
        }
    }

    [Serializable]
    public class FishSupplier
    {
        [SerializeField] private int id;
        [SerializeField] private string nameLocId;
        [SerializeField] private Sprite icon;
        [SerializeField] private int productId;
        [SerializeField] private MasteryBelt belt;

        public int Id => id;
        public string NameLocId => nameLocId;
        public Sprite Icon => icon;
        public int ProductId => productId;
        public MasteryBelt Belt => belt;
    }
}
