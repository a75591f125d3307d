/*
 * Shows the shop button only once PointsShopHelpers reports the shop unlocked. It also shows a
 * badge while the Other badge with BADGE_ID is set. Opening the points shop clears that badge.
 * Refresh runs on enable, on each badge change and after the shop is shown.
 */
#nullable disable
using Configuration;
using UnityEngine;

namespace Sushi.GUI.Phone.Gacha
{
	public class ShopUnlockedBadgeController : MonoBehaviour
	{
		[SerializeField] private GameObject badgeGameObject;
		[SerializeField] private GameObject buttonGameObject;

        public const int BADGE_ID = 0;

		private void OnEnable()
		{
			Game.CurrentSushiGameService.Notifications.BadgesChanged += OnBadgesChanged;
			PointsShopView.Showed += OnPointsShopViewShowed;
			Refresh();
		}

        private void OnPointsShopViewShowed()
        {
            // The badge is cleared before Refresh so the refresh reflects its removal.
            ClearBadgeIfPresent();
            Refresh();            
        }

        private void ClearBadgeIfPresent()
        {
            Game.CurrentSushiGameService.Notifications.ClearBadge(BadgeType.Other, BADGE_ID);
        }

        private void OnDisable()
		{
			Game.CurrentSushiGameService.Notifications.BadgesChanged -= OnBadgesChanged;
			PointsShopView.Showed -= OnPointsShopViewShowed;
        }

		private void OnBadgesChanged()
		{
			Refresh();
		}

		private void Refresh()
		{
			buttonGameObject.SetActive(PointsShopHelpers.IsPointsShopUnlocked());
			
            var hasBadge = Game.CurrentSushiGameService.Notifications.HasBadge(BadgeType.Other, BADGE_ID);
			badgeGameObject.SetActive(hasBadge);
		}
	}
}
