/*
 * A physical piece of a product that the player can carry: its stats (product id, grams, quality
 * and thermal state), its knife cuts and physics. A click with an empty hand picks it up.
 * SushiProductPart adds the ingredients a sushi piece is made of, so that dishes can be
 * evaluated; Nigiri and BlobProductPart are its kinds on the nigiri stand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sushi.DishEvaluation;
using UnityEngine;

namespace Sushi
{
    [Serializable]
    public class ProductPartStats
    {
        public int productID;
        public float quantity;
        public float quality;
        public float temperature;
        public float cookedLevel;

        public ProductPartStats Clone() => (ProductPartStats) MemberwiseClone();

        public void CopyThermalData(ProductPartStats target)
        {
            target.temperature = temperature;
            target.cookedLevel = cookedLevel;
        }
    }

    public class ProductPart : Clickable, IMovable
    {
        private static readonly int CookedBlend = Shader.PropertyToID("_CookedBlend");

        public static event Action<int> Clicked;

        public ProductPartStats stats = new ProductPartStats();
        /// <summary>
        /// Objects that leave the part's hierarchy while it is in hand, and go with it when it is
        /// refused.
        /// </summary>
        public List<Transform> NullParentWhenInHand = new List<Transform>();

        public int ID => stats.productID;
        public int AssetId => ID;
        public bool IsMoving { get; set; }
        public Sliceable Sliceable => GetComponent<Sliceable>();
        public PhysicsController PhysicsController => GetComponent<PhysicsController>();

        public override void OnLeftClick()
        {
            Clicked?.Invoke(ID);
            if (Player.Me.ActiveMovable == null)
            {
                Player.Me.Take(this);
            }
        }

        /// <summary>
        /// Blends the cooked look into the material from the part's thermal state.
        /// </summary>
        public void TriggerBlendTextures()
        {
            var partRenderer = GetComponent<Renderer>();
            if (partRenderer != null)
            {
                partRenderer.material.SetFloat(CookedBlend, stats.cookedLevel);
            }
        }
    }

    public class Sliceable : MonoBehaviour
    {
        public int CutCount;
    }

    public class PhysicsController : MonoBehaviour
    {
        public Rigidbody MoveRigidbody => GetComponent<Rigidbody>() ?? gameObject.AddComponent<Rigidbody>();
    }

    /// <summary>
    /// A sushi piece, or a part that goes into one; its ingredients map product ids to grams, and
    /// a piece with no other ingredient is made of its own product.
    /// </summary>
    public class SushiProductPart : ProductPart, ISushiDishElement
    {
        public new static event Action<SushiProductPart> Clicked;

        [SerializeField] private SushiRecipe.Type recipeType;
        [SerializeField] private List<Ingredient> ingredients = new List<Ingredient>();

        public SushiRecipe.Type RecipeType
        {
            get => recipeType;
            set => recipeType = value;
        }

        public int ProductId => ID;

        public override void OnLeftClick()
        {
            Clicked?.Invoke(this);
            base.OnLeftClick();
        }

        public void AddIngredient(int productId, float mass)
        {
            ingredients.Add(new Ingredient { productId = productId, mass = mass });
        }

        public float GetMass() => ingredients.Count == 0 ? stats.quantity : ingredients.Sum(x => x.mass);

        public void GetAllProductIds(List<int> productIds)
        {
            productIds.AddRange(ingredients.Count == 0 ? new[] { ID } : ingredients.Select(x => x.productId).Distinct());
        }

        public float GetProductMass(int productId)
        {
            return ingredients.Count == 0
                ? productId == ID ? stats.quantity : 0f
                : ingredients.Where(x => x.productId == productId).Sum(x => x.mass);
        }

        [Serializable]
        private class Ingredient
        {
            public int productId;
            public float mass;
        }
    }
}
