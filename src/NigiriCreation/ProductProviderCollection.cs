/*
 * Builds one ContextProductProvider per product ID from the existing parts and the spawner
 * products, then answers lookups and availability checks by ID.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sushi.NigiriCreation
{
    public class ProductProviderCollection
    {
        public IEnumerable<int> ProductIds => productIdToProvider.Keys;

        private readonly Dictionary<int, ContextProductProvider> productIdToProvider = new Dictionary<int, ContextProductProvider>();

        public ProductProviderCollection(IReadOnlyList<ProductPart> existingParts,
            IReadOnlyList<Product> spawners)
        {
            var productPartGroupingsById = GetGroupedProductParts(existingParts);

            // IDs from existing parts come first, then spawner IDs. An ID found in both sources,
            // or repeated among spawners, is skipped after its first visit, which keeps Add from
            // throwing on a duplicate key.
            foreach (int id in productPartGroupingsById.Keys.Concat(spawners.Select(x => x.ID)))
            {
                if (productIdToProvider.ContainsKey(id))
                {
                    continue;
                }

                // When several spawners share an ID, the first in the list is used. An ID that has
                // parts but no spawner gets null, so its provider can never create.
                Product spawner = spawners.FirstOrDefault(x => x.ID == id);

                // A spawner with no existing parts gets an empty list. For example, no rice parts
                // plus a rice spawner give a provider that can only create.
                if (!productPartGroupingsById.TryGetValue(id, out var parts))
                {
                    parts = new List<ProductPart>();
                }

                productIdToProvider.Add(id, new ContextProductProvider(id, parts, spawner));
            }
        }

        private Dictionary<int, List<ProductPart>> GetGroupedProductParts(IReadOnlyList<ProductPart> existingParts)
        {
            return existingParts
                .GroupBy(x => x.ID)
                .ToDictionary(grouping => grouping.Key, grouping => grouping.ToList());
        }

        public ContextProductProvider GetProvider(int productId)
        {
            // Throws KeyNotFoundException for an unknown ID; TryGetProvider and
            // CanGetOrCreateProduct return false instead.
            return productIdToProvider[productId];
        }

        public bool TryGetProvider(int productId, out ContextProductProvider result)
        {
            return productIdToProvider.TryGetValue(productId, out result);
        }

        public bool CanGetOrCreateProduct(int productId)
        {
            return TryGetProvider(productId, out var productParts) && productParts.CanGetOrCreateInstance();
        }
    }
}
