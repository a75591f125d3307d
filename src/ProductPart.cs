/*
 * A physical piece of a product that the player can carry: its stats (product id, grams, quality,
 * thermal state and whether it was fried in tempura), its knife cuts and physics. A click with
 * an empty hand picks it up. SushiProductPart adds the ingredients a sushi piece is made of, so
 * that dishes can be evaluated; Nigiri and BlobProductPart are its kinds on the nigiri stand.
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
        public bool tempura;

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
    /// A sushi piece, or a part that goes into one: its own product and the ingredients added to
    /// it (a topping, wasabi, a filling), each with its grams and state, and the art mistakes made
    /// on it (set as it is shaped and decorated).
    /// </summary>
    public class SushiProductPart : ProductPart, ISushiDishElement
    {
        public new static event Action<SushiProductPart> Clicked;

        [SerializeField] private SushiRecipe.Type recipeType;
        [SerializeField] private RequirementType artMistakes;
        [SerializeField] private List<ProductPartStats> ingredients = new List<ProductPartStats>();

        public SushiRecipe.Type RecipeType
        {
            get => recipeType;
            set => recipeType = value;
        }

        public RequirementType ArtMistakes
        {
            get => artMistakes;
            set => artMistakes = value;
        }

        public int ProductId => ID;

        public override void OnLeftClick()
        {
            Clicked?.Invoke(this);
            base.OnLeftClick();
        }

        public void AddIngredient(ProductPartStats ingredient) => ingredients.Add(ingredient.Clone());

        public bool HasIngredient(Predicate<ProductPartStats> match) => ingredients.Exists(match);

        public float GetMass() => stats.quantity + ingredients.Sum(x => x.quantity);

        public void GetAllProductIds(List<int> productIds)
        {
            productIds.AddRange(ingredients.Select(x => x.productID).Prepend(ID).Distinct());
        }

        public float GetProductMass(int productId)
        {
            return (productId == ID ? stats.quantity : 0f) + ingredients.Where(x => x.productID == productId).Sum(x => x.quantity);
        }
    }
}
