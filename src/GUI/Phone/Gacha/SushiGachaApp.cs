/*
 * Hosts the gacha views behind a tab bar; selecting a tab shows the view at the same index. While
 * the app is open and the current view is an IGachaAppView, Update turns the gamepad tab axis into
 * next and previous tab selection. It also shows or hides the tab bar to match that view's
 * ShouldDisplayBottomBar.
 */
using CS.GUI;
using Sushi.GUI.Phone.Contacts;
using UnityEngine;
using Baking.GUI.PhoneUI;
using JetBrains.Annotations;
using Rewired;

namespace Sushi.GUI.Phone.Gacha
{
	public class SushiGachaApp : SushiMobileApp
	{
		[Header("Gacha App")]
		[SerializeField, NotNull] private GenericTabs tabs;

		private bool isAppOpen;
		
		protected override void InitView()
		{
			base.InitView();

			tabs.SelectedChanged += TabsOnSelectedChanged;
		}

		protected override void OnOpenApp()
		{
			base.OnOpenApp();
			isAppOpen = true;
        }

		protected override void OnCloseApp()
		{
			base.OnCloseApp();
			isAppOpen = false;
        }

		private void TabsOnSelectedChanged()
		{
			// Tab order must match the order of AllViews, since the selected index is used
			// directly.
			var view = AllViews[tabs.SelectedIndex];
			if (!view.Active)
			{
				view.Show(true);
			}
		}

		protected override void Update()
		{
			base.Update();

			if (!isAppOpen)
			{
				return;
			}

			if (CurrentView is IGachaAppView appView)
			{
				if (appView.ShouldDisplayBottomBar && Game.Input.JoystickControl)
				{
					Game.Input.UITabs.ShowUIHint(AxisRange.Full, "switch_pizza_controllerLayout_R");

					if (Game.Input.UITabs.GetButtonDown(AxisRange.Positive, false, ""))
					{
						tabs.SelectNext(true);
					}

					if (Game.Input.UITabs.GetButtonDown(AxisRange.Negative, false, ""))
					{
						tabs.SelectPrevious(true);
					}
				}

				// SetActive is called only when the state differs.
				if (tabs.gameObject.activeSelf != appView.ShouldDisplayBottomBar)
				{
					tabs.gameObject.SetActive(appView.ShouldDisplayBottomBar);
				}
			}
		}
	}
}
