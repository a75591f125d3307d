/*
 * A reference to an asset in an asset bundle. Art is not shipped: loading gives a blank
 * placeholder of the asked type named by the reference.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
    [Serializable]
    public class AssetBundleAssetReference
    {
        [SerializeField] private string assetBundleName;
        [SerializeField] private string assetName;

        public string AssetName => assetName;

        public T LoadAsset<T>() where T : UnityEngine.Object
        {
            var asset = (T) Activator.CreateInstance(typeof(T), true);
            asset.name = $"{assetBundleName}/{assetName}";
            return asset;
        }
    }
}
