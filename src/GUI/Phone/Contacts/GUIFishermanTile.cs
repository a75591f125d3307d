/*
 * FishermanTileData pairs a fish supplier with a click callback and a product id. It reads the
 * supplier's name, icon, belt color and new state live from configuration and notifications rather
 * than caching them. GUIFishermanTile shows one such value. SetData fills the texts and images,
 * and the new badge is updated on SetData and on every badge change. When the tile's button
 * becomes highlighted, the supplier's new badge is cleared in notifications.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;
using Sushi.GUI.Phone.Contacts;
using CS.GUI;

namespace Sushi.GUI.Phone.Contacts
{
	public struct FishermanTileData
	{
		public FishSupplier FishSupplier { get; }
		public System.Action OnClick { get; }
		public int ProductId { get; }

		public Sprite FishermanSprite => FishSupplier.Icon;
		public string FishermanNameLocID => FishSupplier.NameLocId;
		/// <summary>
		/// Queried on every access, so it always reflects the current notification state.
		/// </summary>
		public bool IsNew => Game.CurrentSushiGameService.Notifications.HasBadge(BadgeType.Supplier, FishSupplier.Id);
		/// <summary>
		/// A default-constructed value has no supplier, so it reports invalid; callers check this
		/// before touching supplier-based members.
		/// </summary>
		public bool IsValid => FishSupplier != null;

		public FishermanTileData(FishSupplier supplier, System.Action onClick, int productId)
		{
			FishSupplier = supplier;
			OnClick = onClick;
			ProductId = productId;
		}

		public void GetFishNameAndSprite(out string nameLocId, out Sprite icon)
		{
			// When the product group is missing, the fish name is empty and the icon null.
			var product = LanleTix.TemporalSingleton<ProductsManager>.Me.GetProductGroup(ProductId);
            if (product == null)
            {
                nameLocId = string.Empty;
				icon = null;
				return;
            }
			icon        = product.icon;
			nameLocId   = product.NameLocId;
		}
		
		public Color GetBeltColor()
		{
			var belt = GetBelt();
			return Game.Configurations.Sushi.Progression.GetBeltColor(belt);
		}

		private MasteryBelt GetBelt()
		{
			// The return value is ignored; belt is whatever the out parameter holds.
			Game.Configurations.Sushi.Progression.TryGetBeltBySupplier(FishSupplier.Id, out var belt);
			return belt;
		}

		public void ClearNew()
		{
			Game.CurrentSushiGameService.Notifications.ClearBadge(BadgeType.Supplier, FishSupplier.Id);
		}
	}

	public class GUIFishermanTile : MonoBehaviour
	{
		[SerializeField, NotNull] private ExtendableButton      button;
		[SerializeField, NotNull] private AutoLocalizedTextMeshProUGUI  fishermanName;
		[SerializeField, NotNull] private AutoLocalizedTextMeshProUGUI  fishName;
		[SerializeField]          private Image         fishermanImage;
		[SerializeField]          private Image         fishImage;
		[SerializeField]          private Image         beltImage;
        [SerializeField]          private Image         newBadgeNotification;
        

		/// <summary>
		/// Copy of the struct; a tile with no SetData call yet holds the default, invalid value.
		/// </summary>
		private FishermanTileData data;

		private void Awake()
		{
			if (button != null)
			{
				// Subscribed once in Awake, so the handlers persist across enable and disable.
				button.SelectionStateChanged += ButtonOnSelectionStateChanged;
				button.onClick.AddListener(OnClicked);
			}
		}

		private void OnEnable()
		{
			Game.CurrentSushiGameService.Notifications.BadgesChanged += NotificationsOnBadgesChanged;
		}

		private void OnDisable()
		{
			Game.CurrentSushiGameService.Notifications.BadgesChanged -= NotificationsOnBadgesChanged;
		}

		private void NotificationsOnBadgesChanged()
		{
			UpdateNewBadge();
		}

		private void UpdateNewBadge()
		{
			if (data.IsValid)
			{
				// Left untouched while no valid data is set.
				newBadgeNotification.enabled = data.IsNew;
			}
		}

		private void ButtonOnSelectionStateChanged(bool instant)
		{
			// Highlighting a tile that is new is enough to mark it as seen.
			if (button.CurrentSelectionState == SelectionState.Highlighted && data.IsValid && data.IsNew)
			{
				data.ClearNew();
			}
		}

		public void SetData(FishermanTileData data)
		{
			this.data = data;

			fishermanName.text  = data.FishermanNameLocID;
			fishermanImage.sprite = data.FishermanSprite;

			data.GetFishNameAndSprite(out var nameLocId, out var icon);
			fishName.text  = nameLocId;
			fishImage.sprite    = icon;
			
			beltImage.color = data.GetBeltColor();
			
			UpdateNewBadge();
		}

		private void OnClicked()
		{
			data.OnClick?.Invoke();
		}
	}
}
