/*
 * Links a customer prefab id, set in the inspector, to the material variants available for it. The
 * property returns the list itself, so changes made by callers alter the configuration.
 */
using System;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

namespace Sushi.Configuration
{
    [Serializable]
    public class SushiCustomerMaterialData
    {
#pragma warning disable 0649
        [SerializeField]
        private string customerPrefabId;
#pragma warning restore 0649

#pragma warning disable 0649
        [SerializeField]
        private List<AssetBundleAssetReference> availableMaterialVariants;
#pragma warning restore 0649

        public string CustomerPrefabId => customerPrefabId;
        public List<AssetBundleAssetReference> AvailableMaterialVariants => availableMaterialVariants;
    }
}
