/*
 * The sliced-products configuration: which whole products the slicing machine accepts, what each
 * becomes and how heavy one slice is, and which products are sashimi cuts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Configurations.Sushi
{
    [Serializable]
    public class SushiCutProducts
    {
        [SerializeField] private List<Cell> cells = new List<Cell>();
        [SerializeField] private List<int> sashimiCutIds = new List<int>();

        public bool IsProductValidForCutting(int productId, out Cell cell)
        {
            cell = cells.Find(x => x.ProductID == productId);
            return cell != null;
        }

        public static bool IsSashimiCut(int productId)
        {
            return global::Sushi.Game.Configurations.Sushi.SlicedProducts.sashimiCutIds.Contains(productId);
        }

        [Serializable]
        public class Cell
        {
            [SerializeField] private int productID;
            [SerializeField] private int slicedProductID;
            [SerializeField] private float gramsWeight;

            public int ProductID => productID;
            public int SlicedProductID => slicedProductID;
            public float GramsWeight => gramsWeight;
        }
    }
}
