/*
 * Bundles the stand and its product providers so that creation states can hand both on when one
 * state changes to the next.
 */
using UnityEngine;

namespace Sushi.NigiriCreation
{
    public class CreationStateContext
    {
        public NigiriCreationStand Stand { get; }
        public ProductProviderCollection Products { get; }

        public CreationStateContext(NigiriCreationStand stand, ProductProviderCollection products)
        {
            Stand = stand;
            Products = products;
        }
    }
}
