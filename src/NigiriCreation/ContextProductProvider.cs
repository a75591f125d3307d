/*
 * Serves one product ID from two sources: existing parts that can be reused, and an optional
 * spawner product that can buy new ones. Existing parts are taken from the end of a private list,
 * like a stack. Creating a part charges the player and hands the new part to a callback once it
 * stops moving.
 */
using System;
using System.Collections.Generic;
using LanleTix;


namespace Sushi.NigiriCreation
{
    public class ContextProductProvider
    {
        public int ProductId { get; }
        public Product Spawner { get; }
        public IReadOnlyList<ProductPart> ExistingParts => existingParts;
        /// <summary>
        /// The constructor copies the caller's parts into this list, so popping and removing never
        /// change the list the caller passed in.
        /// </summary>
        private readonly List<ProductPart> existingParts = new List<ProductPart>();

        public ContextProductProvider(int productId,
            List<ProductPart> existingParts,
            Product spawner)
        {
            ProductId = productId;

            this.existingParts.AddRange(existingParts);

            Spawner = spawner;
        }

        public bool CanGetOrCreateInstance()
        {
            return HasExistingInstance() || CanCreateInstance();
        }

        public bool HasExistingInstance()
        {
            return existingParts.Count > 0;
        }

        public ProductPart PeekExistingInstance()
        {
            // This method and PopExistingInstance both read the last element, so the most recently
            // added part is used first.
            return existingParts.Last();
        }

        public ProductPart PopExistingInstance()
        {
            var instance = existingParts.Last();
            existingParts.RemoveAt(existingParts.Count - 1);
            return instance;
        }

        public ProductPart GetFirstOrDefault(Predicate<ProductPart> predicate)
        {
            return existingParts.Find(predicate);
        }

        public bool RemoveExistingInstance(ProductPart productPart)
        {
            return existingParts.Remove(productPart);
        }

        public bool CanCreateInstance()
        {
            // Needs a spawner and strictly more cash than its Cost. For example, with a cost of
            // 10, cash of 10 fails and cash of 11 passes.
            return Spawner != null && Spawner.Cost < PlayerStats.Me.Cash;
        }

        public void CreateInstance(Action<ProductPart> createdCallback)
        {
            // Cash is taken before the object request is made, using the price from
            // PresentationUtils.GetPrice rather than Cost.
            PlayerStats.Me.ChangeCash(-PresentationUtils.GetPrice(Spawner), PlayerStats.CashType.PRODUCTS);

            ProductsTransformation.ProductTransformator.TryCreateObject(ProductsTransformation.ObjectType.Product,
                Spawner.ID, Spawner.transform.position, Spawner.transform.rotation, (Clickable clickable) =>
                {
                    var productPart = clickable.GetComponent<ProductPart>();
                    // The callback waits until the new part reports IsMoving as false, so the
                    // receiver gets a part at rest.
                    Game.Coroutines.StartWaitForPredicate(() => { return productPart.IsMoving == false; },
                        () =>
                        {
                            createdCallback?.Invoke(productPart);
                        }, 0.0f);
                });
        }
    }
}
