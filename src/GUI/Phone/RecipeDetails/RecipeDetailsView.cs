/*
 * The details of one recipe on the phone. Show fills the view and keeps the return callback, which
 * runs when the player leaves it.
 */
using System;
using System.Collections.Generic;
using Baking.GUI.PhoneUI;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.Phone.RecipeDetails
{
    public class RecipeDetailsData
    {
        public string NameLocId { get; private set; }
        public Sprite Icon { get; private set; }
        public Rarity Rarity { get; private set; }
        public IReadOnlyList<SushiRecipe.Product> Products { get; private set; }

        public static RecipeDetailsData FromSushiRecipe(SushiRecipe recipe)
        {
            return new RecipeDetailsData
            {
                NameLocId = recipe.RecipeNameLocId,
                Icon = recipe.SmallIcon,
                Rarity = recipe.RecipeRarity,
                Products = recipe.Products,
            };
        }
    }

    public class RecipeDetailsView : MobileAppView
    {
        [SerializeField] private AutoLocalizedTextMeshProUGUI nameLabel;
        [SerializeField] private Image iconImage;
        [SerializeField] private Button returnButton;

        private Action onReturn;

        public RecipeDetailsData Data { get; private set; }

        protected override void InitView()
        {
            base.InitView();
            returnButton.onClick.AddListener(Return);
        }

        /// <summary>
        /// Opens the app that holds the details view and shows the recipe in it.
        /// </summary>
        public static void Show(RecipeDetailsData data, Action onReturn)
        {
            var view = PhoneController.Me.GetView<RecipeDetailsView>();
            view.onReturn = onReturn;
            view.Data = data;
            view.nameLabel.text = data.NameLocId;
            view.iconImage.sprite = data.Icon;
            PhoneController.Me.OpenApp(view.App);
            view.Show(true);
        }

        private void Return()
        {
            Action callback = onReturn;
            onReturn = null;
            callback?.Invoke();
        }
    }
}
