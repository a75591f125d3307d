/*
 * Where products come from. A Product is a spawner the player buys from: a click charges its price
 * and puts a new part of it in the hand. A Stack sells containers the same way. Infinite products
 * hand out their product for free. ProductsManager holds the product groups (name loc id, icon,
 * cost and what a part of the product is), loaded from data at start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Pizza.GUI;
using ProductsTransformation;
using UnityEngine;

namespace Sushi
{
    public class Product : Clickable
    {
        public static event Action<Product> OnBuy;

        [SerializeField] private int id;

        public int ID => id;
        public float Cost => LanleTix.TemporalSingleton<ProductsManager>.Me.GetProductGroup(id).cost;

        public override void OnLeftClick()
        {
            float price = PresentationUtils.GetPrice(this);
            if (Player.Me.ActiveMovable != null || PlayerStats.Me.Cash < price)
            {
                return;
            }

            if (ProductTransformator.TryCreateObject(ObjectType.Product, id, transform.position, transform.rotation,
                    created => Player.Me.Take((IMovable) created)))
            {
                PlayerStats.Me.ChangeCash(-price, PlayerStats.CashType.PRODUCTS);
                OnBuy?.Invoke(this);
            }
        }
    }

    public class Stack : Clickable
    {
        public static event Action<Clickable> OnBuy;

        [SerializeField] private int containerId;

        public override void OnLeftClick()
        {
            float price = LanleTix.TemporalSingleton<ProductsManager>.Me.GetProductGroup(containerId).cost;
            if (Player.Me.ActiveMovable != null || PlayerStats.Me.Cash < price)
            {
                return;
            }

            Clickable bought = null;
            if (ProductTransformator.TryCreateObject(ObjectType.Container, containerId, transform.position, transform.rotation,
                    created => Player.Me.Take((IMovable) (bought = created))))
            {
                PlayerStats.Me.ChangeCash(-price, PlayerStats.CashType.PRODUCTS);
                OnBuy?.Invoke(bought);
            }
        }
    }

    /// <summary>
    /// A free source of one product: a click with an empty hand gives a new part of it.
    /// </summary>
    public class InfiniteProduct : Clickable
    {
        [SerializeField] protected int id;

        public int ID => id;

        public override void OnLeftClick()
        {
            if (Player.Me.ActiveMovable == null)
            {
                ProductTransformator.TryCreateObject(ObjectType.Product, id, transform.position, transform.rotation,
                    created => Player.Me.Take((IMovable) created));
            }
        }
    }

    public class InfiniteFluidProduct : InfiniteProduct
    {
        public static event Action<int> Clicked;

        public override void OnLeftClick()
        {
            Clicked?.Invoke(id);
            base.OnLeftClick();
        }
    }

    public class InfiniteSpawnProduct : InfiniteProduct
    {
        public static event Action<int> Clicked;

        public override void OnLeftClick()
        {
            Clicked?.Invoke(id);
            base.OnLeftClick();
        }
    }

    [Serializable]
    public class ProductGroup
    {
        public int id;
        public string NameLocId;
        public Sprite icon;
        public float cost;
        /// <summary>
        /// The class of a part of this product, and the grams a new part weighs.
        /// </summary>
        public string partType = nameof(ProductPart);
        public float quantity;
        public bool sliceable;
    }

    public class ProductsManager : WIUtils.TemporalSingleton<ProductsManager>
    {
        [SerializeField] private List<ProductGroup> groups = new List<ProductGroup>();

        public void Init(IEnumerable<ProductGroup> productGroups)
        {
            groups = new List<ProductGroup>(productGroups);
        }

        public ProductGroup GetProductGroup(int productId) => groups.Find(x => x.id == productId);

        [Serializable]
        public class Data
        {
            public List<ProductGroup> groups = new List<ProductGroup>();
        }
    }

    public static class PresentationUtils
    {
        public static float GetPrice(Product product) => product.Cost;

        /// <summary>
        /// Grams below a kilogram, kilograms from there on.
        /// </summary>
        public static string ProductQuantityToString(float quantity, ProductQuantityType quantityType, int decimals = 2)
        {
            string format = "F" + decimals;
            return quantityType == ProductQuantityType.GKg && quantity >= 1000f
                ? (quantity / 1000f).ToString(format, CultureInfo.InvariantCulture) + " kg"
                : quantity.ToString(format, CultureInfo.InvariantCulture) + " g";
        }
    }
}

namespace Pizza.GUI
{
    public enum ProductQuantityType
    {
        GKg,
        Pieces,
    }
}
