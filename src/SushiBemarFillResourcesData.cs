/*
 * Serializable data that links a recipe ID to an asset bundle path, the name of the inner asset in
 * that bundle and the fill type, exposed through read-only properties.
 */
using Pizza;
using UnityEngine;

namespace Sushi
{
    [System.Serializable]
    public class SushiBemarFillResourcesData
    {
        [SerializeField] private int recipeID;
        [SerializeField] private string assetBundlePath;
        [SerializeField] private string assetBundleBemarInsideName;
        [SerializeField] private BemarFillType fillType;

        public int RecipeId => recipeID;
        public string AssetBundlePath => assetBundlePath;
        public string AssetBundleBemarInsideName => assetBundleBemarInsideName;
        public BemarFillType FillType => fillType;
    }
}
