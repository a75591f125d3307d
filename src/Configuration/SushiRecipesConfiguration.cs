/*
 * The sushi recipes that dish elements are matched against, and their lookups by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi.Configuration
{
    /// <summary>
    /// Recipes come from serialized data, and every lookup scans the list in order, so if two
    /// recipes share an id the first one listed wins.
    /// </summary>
    [Serializable]
    public class SushiRecipesConfiguration
    {
        [SerializeField] private List<SushiRecipe> sushiRecipes = new List<SushiRecipe>();

        public IReadOnlyList<SushiRecipe> SushiRecipes => sushiRecipes;

        /// <summary>
        /// Returns false with recipe set to null when no recipe has the id, because List.Find gives
        /// the default (null) for a class when nothing matches. Each lookup is a linear scan of the
        /// list.
        /// </summary>
        public bool TryGetSushiRecipe(int recipeId, out SushiRecipe recipe)
        {
            recipe = sushiRecipes.Find(x => x.RecipeId == recipeId);
            return recipe != null;
        }

        /// <summary>
        /// Use this for callers that treat a missing id as a data error. For example, asking for id
        /// 7 when no recipe has it throws KeyNotFoundException with 7 in the message.
        /// </summary>
        public SushiRecipe GetSushiRecipe(int recipeId)
        {
            return TryGetSushiRecipe(recipeId, out var recipe)
                ? recipe
                : throw new KeyNotFoundException($"No sushi recipe with id {recipeId}.");
        }
    }
}

namespace Sushi
{
    public enum Rarity
    {
        Common,
        Rare,
        Epic,
        Legendary,
    }

    [Serializable]
    public class SushiRecipe
    {
        [SerializeField] private int recipeId;
        [SerializeField] private string recipeNameLocId;
        [SerializeField] private Sprite smallIcon;
        [SerializeField] private Rarity recipeRarity;
        [SerializeField] private bool isUpgradable;
        [SerializeField] private Type type;
        /// <summary>
        /// The size of a maki recipe's pieces, which sets its reward.
        /// </summary>
        [SerializeField] private MakiSize makiSize;
        /// <summary>
        /// Each entry pairs an ingredient's product id with the mass range it must fall in. MinMass
        /// and MaxMass are returned exactly as stored in the data.
        /// </summary>
        [SerializeField] private List<Product> products = new List<Product>();

        public int RecipeId => recipeId;
        public string RecipeNameLocId => recipeNameLocId;
        public Sprite SmallIcon => smallIcon;
        public Rarity RecipeRarity => recipeRarity;
        public bool IsUpgradable => isUpgradable;
        public Type RecipeType => type;
        public MakiSize MakiSize => makiSize;
        public IReadOnlyList<Product> Products => products;

        public enum Type
        {
            Sashimi,
            Nigiri,
            Maki,
        }

        /// <summary>
        /// One ingredient of the recipe with the mass range, in grams, that it must have.
        /// </summary>
        [Serializable]
        public class Product
        {
            [SerializeField] private int productId;
            [SerializeField] private float minMass;
            [SerializeField] private float maxMass;

            public int ProductId => productId;
            public float MinMass => minMass;
            public float MaxMass => maxMass;
        }
    }
}
