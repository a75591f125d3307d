/*
 * Parts of the gacha app: what a gacha view tells the app, a row of the recipe list and its data,
 * and the colours of a rarity.
 */
using System;
using DSV;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.Phone.Gacha
{
    public interface IGachaAppView
    {
        bool ShouldDisplayBottomBar { get; }
    }

    [Serializable]
    public class RecipeColorBlock
    {
        public Color background = Color.white;
    }

    /// <summary>
    /// A recipe in the list counts as unlocked once it has an upgrade level.
    /// </summary>
    public class RecipeListItemData
    {
        public RecipeListItemData(SushiRecipe recipe, int recipeLevel, RecipeColorBlock colors)
        {
            Recipe = recipe;
            RecipeLevel = recipeLevel;
            Colors = colors;
        }

        public SushiRecipe Recipe { get; }
        public int RecipeLevel { get; }
        public RecipeColorBlock Colors { get; }
        public Rarity Rarity => Recipe.RecipeRarity;
        public bool IsUnlocked => RecipeLevel > 0;
    }

    public class GUIRecipeListItem : DSVItem
    {
        [SerializeField] private Button button;
        [SerializeField] private AutoLocalizedTextMeshProUGUI nameLabel;
        [SerializeField] private Image background;

        private Action<RecipeListItemData> clicked;

        public RecipeListItemData Data { get; private set; }

        public void Init(Action<RecipeListItemData> onClicked)
        {
            clicked = onClicked;
            button.onClick.AddListener(OnButtonClicked);
        }

        public override void Fill(object data)
        {
            Data = (RecipeListItemData) data;
            nameLabel.text = Data.Recipe.RecipeNameLocId;
            background.color = Data.Colors?.background ?? Color.white;
            button.interactable = Data.IsUnlocked;
        }

        public void OnButtonClicked()
        {
            if (Data.IsUnlocked)
            {
                clicked?.Invoke(Data);
            }
        }
    }
}
