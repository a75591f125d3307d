/*
 * The running sushi game and its services, reached as Game.CurrentSushiGameService. The bootstrap
 * creates it, initializes it and advances it every frame.
 */
using System;
using System.Collections.Generic;
using Sushi.Tutorial;
using UnityEngine;
using Archive = Sushi.DataArchive;

namespace Sushi
{
    public class SushiGameService
    {
        public SushiGameService()
        {
            SushiTime = new SushiTime();
            DayFlow = new DayFlow(SushiTime);
            DataArchive = new Archive.SushiDataArchive(DayFlow);
        }

        public TutorialService Tutorial { get; } = new TutorialService();
        public SushiOrders Orders { get; } = new SushiOrders();
        public DishServe DishServe { get; } = new DishServe();
        public Archive.SushiDataArchive DataArchive { get; }
        public SushiNotifications Notifications { get; } = new SushiNotifications();
        public SushiPlayerStats PlayerStats { get; } = new SushiPlayerStats();
        public SushiRecipesService Recipes { get; } = new SushiRecipesService();
        public SushiTime SushiTime { get; }
        public DayFlow DayFlow { get; }

        public void Update(float deltaTime)
        {
            SushiTime.Update(deltaTime);
            Orders.Update(deltaTime);
        }
    }

    public enum BadgeType
    {
        Other,
        Supplier,
    }

    /// <summary>
    /// The new-badges shown in the phone apps, by type and id.
    /// </summary>
    public class SushiNotifications
    {
        private readonly HashSet<(BadgeType, int)> badges = new HashSet<(BadgeType, int)>();

        public event Action BadgesChanged;

        public bool HasBadge(BadgeType type, int id) => badges.Contains((type, id));

        public void AddBadge(BadgeType type, int id)
        {
            if (badges.Add((type, id)))
            {
                BadgesChanged?.Invoke();
            }
        }

        public void ClearBadge(BadgeType type, int id)
        {
            if (badges.Remove((type, id)))
            {
                BadgesChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// The upgrade level of each recipe, and whether the products a recipe needs are unlocked: a
    /// product from a fish supplier (the fish or its slices) is unlocked once the player holds that
    /// supplier's belt.
    /// </summary>
    public class SushiRecipesService
    {
        private readonly Dictionary<int, int> upgradeLevels = new Dictionary<int, int>();

        public int GetRecipeUpgradeLevel(int recipeId) => upgradeLevels.TryGetValue(recipeId, out int level) ? level : 0;

        public void SetRecipeUpgradeLevel(int recipeId, int level) => upgradeLevels[recipeId] = level;

        public bool AreRecipeProductsUnlocked(SushiRecipe recipe)
        {
            var progression = Game.Configurations.Sushi.Progression;
            var sliced = Game.Configurations.Sushi.SlicedProducts;
            MasteryBelt achievedBelt = Game.CurrentSushiGameService.PlayerStats.AchievedBelt;
            foreach (var product in recipe.Products)
            {
                foreach (var supplier in progression.Suppliers)
                {
                    bool fromSupplier = supplier.ProductId == product.ProductId
                        || (sliced.IsProductValidForCutting(supplier.ProductId, out var cell) && cell.SlicedProductID == product.ProductId);
                    if (fromSupplier && !supplier.Belt.IsContainedIn(achievedBelt))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
