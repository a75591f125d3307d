/*
 * Builds and keeps current a scrollable list of upgradable recipes, each row holding the recipe,
 * its upgrade level and the colors for its rarity. InitView wires the item factory, fills the data
 * source and only then initialises the scroll view. Each later show calls UpdateData and refreshes
 * the scroll view only when a row changed. Update drives gamepad selection and opening details,
 * and clears any stale selection under mouse control. Clicking a row opens the recipe details
 * view, whose return callback reopens this view through the phone controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Baking.GUI.PhoneUI;
using CS.GUI;
using DSV;
using DSV.Defaults;
using JetBrains.Annotations;
using Sushi.GUI.Phone.RecipeDetails;
using UnityEngine;
using UnityEngine.EventSystems;
using LanleTix;

namespace Sushi.GUI.Phone.Gacha
{
	[AddComponentMenu("GachaAppRecipeListView")]
	public class RecipeListView : MobileAppView, IGachaAppView
	{
		#region Serialized data

		[Header("Recipes List View")]
		[SerializeField, NotNull] private DynamicScrollView recipesScrollView;
		[SerializeField, NotNull] private DSVDefaultItemFactory recipesFactory;
		[SerializeField, NotNull] private List<RarityColors> colors;

		#endregion

		#region Private data

		/// <summary>
		/// Kept sorted by rarity through SortedInsert; addedRecipes records which recipes already
		/// have a row, so repeated UpdateData calls insert each recipe once.
		/// </summary>
		private readonly DSVDefaultDataSource<RecipeListItemData> dataSource = new DSVDefaultDataSource<RecipeListItemData>();
		private readonly HashSet<SushiRecipe> addedRecipes = new HashSet<SushiRecipe>();

		#endregion

		protected override bool ShouldDisplayVirtualCursor
		{
			get { return false; }
		}

		public bool ShouldDisplayBottomBar
		{
			get { return true; }
		}

		protected override void InitView()
		{
			base.InitView();

			// Subscribed before Init so items the factory creates from then on are wired to
			// OnRecipeItemClicked.
			recipesFactory.ItemCreated += OnItemCreated;

			// Rows are filled before Init so the scroll view starts with the current recipes.
			UpdateData();
			recipesScrollView.Init(dataSource, recipesFactory);
		}

		protected override void OnShowView()
		{
			base.OnShowView();

			// Refresh is skipped when UpdateData found nothing new, which avoids rebuilding the
			// list on every show.
			if (UpdateData())
			{
				recipesScrollView.Refresh();
			}
		}

		private void Update()
		{
			if (!Active)
			{
				return;
			}

			if (Game.Input.JoystickControl)
			{
				ShowHintsForGamepad(false, false, false, "");

				// Stops when nothing is selected, the selection is outside this list, it is not a
				// recipe item, or the recipe is still locked, so locked rows never open details.
				var selected = GUIJoystickScrollViewUpdater.UpdateSelected(recipesScrollView);
				if (selected == null || !recipesScrollView.Contains(selected) || !selected.TryGetComponent<GUIRecipeListItem>(out var uiRecipe) || !uiRecipe.Data.IsUnlocked)
				{
					return;
				}

				if (Game.Input.UIAccept.GetButtonDown(true, "DLC_Sushi_Gacha_Input_ShowDetails"))
				{
					uiRecipe.OnButtonClicked();
				}
			}
			else
			{
				// Under mouse control, any selection left over from gamepad navigation is cleared
				// each frame.
				if (EventSystem.current.currentSelectedGameObject != null)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}
			}
		}

		/// <summary>
		/// Two passes, and the return value is true if either pass changed the list. The first pass
		/// re-reads the level of every listed row and replaces the row with a new item when it
		/// differs, for example level 2 becoming 3. Rows already at level 5 are never queried
		/// again. The second pass appends upgradable recipes not yet added that have a level above
		/// zero or unlocked products.
		/// </summary>
		private bool UpdateData()
		{
			var sushiRecipes = Game.Configurations.Sushi.Recipes.SushiRecipes;
			var recipesManager = Game.CurrentSushiGameService.Recipes;

			var list = dataSource.List;
			var change = false;

			// update levels of the recipes already listed
			for (var i = 0; i < list.Count; i++)
			{
				var data = list[i];

				if (data.RecipeLevel == 5)
				{
					continue;
				}

				var totalLevel = recipesManager.GetRecipeUpgradeLevel(data.Recipe.RecipeId);
				if (data.RecipeLevel != totalLevel)
				{
					// The row is replaced rather than edited in place; the recipe and colors are
					// carried over.
					list[i] = new RecipeListItemData(data.Recipe, totalLevel, data.Colors);
					change = true;
				}
			}

			for (var i = 0; i < sushiRecipes.Count; i++)
			{
				var recipe = sushiRecipes[i];
				if (!recipe.IsUpgradable || addedRecipes.Contains(recipe))
				{
					continue;
				}

				var level = recipesManager.GetRecipeUpgradeLevel(recipe.RecipeId);

				if (level <= 0 && !recipesManager.AreRecipeProductsUnlocked(recipe))
				{
					continue;
				}

				var data = new RecipeListItemData(recipe, level, GetColors(recipe.RecipeRarity));
				// Sorted by rarity; the recipe is marked as added only after it has been inserted.
				list.SortedInsert(data, Comparison);
				addedRecipes.Add(recipe);
				change = true;
			}

			return change;
		}

		/// <summary>
		/// Orders rows by ascending Rarity using its CompareTo.
		/// </summary>
		private static int Comparison(RecipeListItemData x, RecipeListItemData y)
		{
			return x.Rarity.CompareTo(y.Rarity);
		}

		private void OnItemCreated(DSVItem obj)
		{
			if (obj is GUIRecipeListItem uiRecipe)
			{
				uiRecipe.Init(OnRecipeItemClicked);
			}
		}

		#region Color Stuff

		[Serializable]
		private class RarityColors
		{
			public Rarity rarity;
			public RecipeColorBlock colors;
		}

		private RecipeColorBlock GetColors(Rarity rarity)
		{
			// Takes the first entry whose rarity matches and returns null when no entry matches.
			return colors.FirstOrDefault(x => x.rarity == rarity)?.colors;
		}

		#endregion

		/// <summary>
		/// The details view receives ReturnFromRecipeDetails, so closing it forces the gacha app
		/// back open on this list.
		/// </summary>
		private static void OnRecipeItemClicked(RecipeListItemData itemData)
		{
			var detailsViewData = RecipeDetailsData.FromSushiRecipe(itemData.Recipe);
			RecipeDetailsView.Show(detailsViewData, ReturnFromRecipeDetails);
		}

		private static void ReturnFromRecipeDetails()
		{
			PhoneController.Me.ForceOpenApp<SushiGachaApp, RecipeListView>();
		}
	}
}
