/*
 * Lets the player choose an amount of gacha points and buy them with cash. Every change to the
 * amount goes through the CurrentStagedPoints setter, which clamps it to the configured range,
 * rewrites the amount and price texts, and updates the plus, minus and confirm buttons. Under a
 * gamepad those buttons stay interactable and only switch to a disabled-looking preset, so
 * navigation can still reach them. Under a mouse they are truly disabled. Awake loads the config
 * the setter depends on. OnEnable and OnDisable attach and detach the same listeners, and the
 * static Showed event fires on every show.
 */
#nullable disable
using System;
using System.Globalization;
using Baking.GUI.PhoneUI;
using CS.GUI;
using JetBrains.Annotations;
using Rewired;
using Sushi.GUI.Phone.Contacts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Configuration;
using LanleTix;
using ControllerType = Rewired.ControllerType;

namespace Sushi.GUI.Phone.Gacha
{
    /// <summary>
    /// The shop counts as unlocked only once the player has reached the maximum level.
    /// </summary>
    public static class PointsShopHelpers
    {
        public static bool IsPointsShopUnlocked()
        {
            return Game.CurrentSushiGameService.PlayerStats.IsMaxLevel();
        }
    }
    
	public class PointsShopView : MobileAppView, IGachaAppView
	{
		[Header("Points Shop View")]
		[SerializeField] private GUIResourceCount      ownedMoneyCount;
		[SerializeField] private TextMeshProUGUI    ownedPointsText;
		[SerializeField] private TextMeshProUGUI    stagedPointsText;
		[SerializeField] private TextMeshProUGUI    currentPriceText;
		[SerializeField] private Button      buyBigButton;
		[SerializeField] private Button      buyMediumButton;
		[SerializeField] private Button      buySmallButton;
		[SerializeField] private ExtendableButton      plusButton;
		[SerializeField] private ExtendableButton      minusButton;
		[SerializeField] private Button      minButton;
		[SerializeField] private Button      maxButton;
		[SerializeField] private ExtendableButton      confirmBuyButton;

		/// <summary>
		/// Backing field; it is changed through CurrentStagedPoints so the texts and buttons stay
		/// in step with it.
		/// </summary>
		private int currentStagedPoints;
		private SushiProgressionConfigurationNode.GachaConfig config;
		
		const int BUTTON_NORMAL_PRESET = 0;
		const int BUTTON_FAKE_DISABLED_PRESET = 1;
		
		public bool ShouldDisplayBottomBar => true;

		protected override bool ShouldDisplayVirtualCursor => false;

		/// <summary>
		/// Static, so listeners hear every show of any instance; the badge controller uses it to
		/// clear its badge.
		/// </summary>
		public static event Action Showed;

		private int CurrentStagedPoints
		{
			get => currentStagedPoints;
			set
			{
				// Example: with a range of 10 to 1000, adding 50 to 990 stores 1000.
				var valCapped = Mathf.Clamp(value, config.MinBuyAmount, config.MaxBuyAmount);
				
				currentStagedPoints = valCapped;
				
				stagedPointsText.text = valCapped.ToString(CultureInfo.InvariantCulture);
				
				// Price is points times PointPrice, for example 25 points at 40 each shows 1000.
				var currentPrice = valCapped * Game.Configurations.Sushi.Progression.Gacha.PointPrice;
				currentPriceText.text = currentPrice.ToString(CultureInfo.InvariantCulture);

				if (Game.Input.JoystickControl)
				{
					plusButton.SetPreset(valCapped < config.MaxBuyAmount ? BUTTON_NORMAL_PRESET : BUTTON_FAKE_DISABLED_PRESET);
					minusButton.SetPreset(valCapped > config.MinBuyAmount ? BUTTON_NORMAL_PRESET : BUTTON_FAKE_DISABLED_PRESET);
					// The field is already updated here, so HasEnoughMoney judges the new amount.
					confirmBuyButton.SetPreset(HasEnoughMoney() ? BUTTON_NORMAL_PRESET : BUTTON_FAKE_DISABLED_PRESET);
				}
				else
				{
					plusButton.SetPreset(BUTTON_NORMAL_PRESET);
					minusButton.SetPreset(BUTTON_NORMAL_PRESET);
					confirmBuyButton.SetPreset(BUTTON_NORMAL_PRESET);
					plusButton.interactable = valCapped < config.MaxBuyAmount;
					minusButton.interactable = valCapped > config.MinBuyAmount;
					confirmBuyButton.interactable = HasEnoughMoney();
				}
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// Must run before the first CurrentStagedPoints assignment, since the setter reads
			// config.
			config = Game.Configurations.Sushi.Progression.Gacha;
		}

		protected override void OnShowView()
		{
			base.OnShowView();

			// Each show starts again from the minimum amount and re-reads owned points and cash.
			CurrentStagedPoints = config.MinBuyAmount;
			ownedPointsText.text = Game.CurrentSushiGameService.PlayerStats.GachaPoints.ToString(CultureInfo.InvariantCulture);
			ownedMoneyCount.SetCount(Mathf.FloorToInt(PlayerStats.Me.Cash));
			
			Showed?.Invoke();

			if (Game.Input.JoystickControl)
			{
				// Gamepad focus starts on the confirm button.
				EventSystem.current.SetSelectedGameObject(confirmBuyButton.gameObject);
			}

		}

		protected override void OnEnable()
		{
			base.OnEnable();

			Game.Input.OnControllerChanged += OnInputControllerChanged;
			
			buyBigButton.onClick.AddListener(OnBigBuyButtonClicked);
			buyMediumButton.onClick.AddListener(OnMediumBuyButtonClicked);
			buySmallButton.onClick.AddListener(OnSmallBuyButtonClicked);

			plusButton.onClick.AddListener(OnPlusButtonClicked);
			minusButton.onClick.AddListener(OnMinusButtonClicked);

			confirmBuyButton.onClick.AddListener(OnConfirmBuyButtonClicked);

			minButton.onClick.AddListener(OnMinButtonClicked);
			maxButton.onClick.AddListener(OnMaxButtonClicked);

			PlayerStats.Me.OnCashChanged += OnCashChanged;

			Game.CurrentSushiGameService.PlayerStats.GachaPointsChanged += OnGachaPointsChanged;
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();

			Game.Input.OnControllerChanged -= OnInputControllerChanged;
			
			buyBigButton.onClick.RemoveListener(OnBigBuyButtonClicked);
			buyMediumButton.onClick.RemoveListener(OnMediumBuyButtonClicked);
			buySmallButton.onClick.RemoveListener(OnSmallBuyButtonClicked);

			plusButton.onClick.RemoveListener(OnPlusButtonClicked);
			minusButton.onClick.RemoveListener(OnMinusButtonClicked);

			confirmBuyButton.onClick.RemoveListener(OnConfirmBuyButtonClicked);

			minButton.onClick.RemoveListener(OnMinButtonClicked);
			maxButton.onClick.RemoveListener(OnMaxButtonClicked);

			PlayerStats.Me.OnCashChanged -= OnCashChanged;

			Game.CurrentSushiGameService.PlayerStats.GachaPointsChanged -= OnGachaPointsChanged;
		}

		private void OnGachaPointsChanged(int points)
		{
			ownedPointsText.text = Game.CurrentSushiGameService.PlayerStats.GachaPoints.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Only the cash display is refreshed here; button states are recomputed on the next change
		/// to the staged amount.
		/// </summary>
		private void OnCashChanged(float _1, PlayerStats.CashType _2)
		{
			ownedMoneyCount.SetCount(Mathf.FloorToInt(PlayerStats.Me.Cash));
		}

		private void OnBigBuyButtonClicked()
		{
			// The three buy buttons add fixed amounts; the setter clamps any overshoot to the
			// maximum.
			CurrentStagedPoints += config.BigBuyAmount;
		}
		
		private void OnMediumBuyButtonClicked()
		{
			CurrentStagedPoints += config.MediumBuyAmount;
		}

		private void OnSmallBuyButtonClicked()
		{
			CurrentStagedPoints += config.SmallBuyAmount;
		}

		private void OnPlusButtonClicked()
		{
			if (CurrentStagedPoints < config.MaxBuyAmount)
			{
				CurrentStagedPoints += 1;
			}
		}

		private void OnMinusButtonClicked()
		{
			if (currentStagedPoints > config.MinBuyAmount)
			{
				CurrentStagedPoints -= 1;
			}
		}

		private void OnMaxButtonClicked()
		{
			// Cash is floored, then integer-divided: 1234.7 cash at price 40 gives 30. The setter
			// still clamps this to the configured range, so a result below the minimum becomes the
			// minimum.
			var maxAffordableAmount = Mathf.FloorToInt(PlayerStats.Me.Cash) / config.PointPrice;
			CurrentStagedPoints = maxAffordableAmount;
		}

		private void OnMinButtonClicked()
		{
			CurrentStagedPoints = config.MinBuyAmount;
		}

		private void OnConfirmBuyButtonClicked()
		{
			// Re-checked here because under a gamepad the confirm button stays clickable even when
			// the player cannot pay.
			if (HasEnoughMoney())
			{
				// The price is read before the amount is reset below, so it matches the points
				// granted.
				PlayerStats.Me.ChangeCash(-GetCurrentPrice(), PlayerStats.CashType.DUMMY);
				Game.CurrentSushiGameService.PlayerStats.GachaPoints += CurrentStagedPoints;
				CurrentStagedPoints = config.MinBuyAmount;
			}
			else
			{
				// An unaffordable purchase changes nothing and only plays the insufficient-cash
				// animation.
				ownedMoneyCount.AnimateInsufficient();
			}
		}

		private int GetCurrentPrice()
		{
			return currentStagedPoints * Game.Configurations.Sushi.Progression.Gacha.PointPrice;
		}

		/// <summary>
		/// Compares unfloored cash to the price: 999.5 cash against a price of 1000 is not enough.
		/// </summary>
		private bool HasEnoughMoney()
		{
			var price = currentStagedPoints * Game.Configurations.Sushi.Progression.Gacha.PointPrice;
			return PlayerStats.Me.Cash >= price;
		}

		/// <summary>
		/// Switching to a gamepad selects confirm, shows limits through presets and makes all three
		/// buttons interactable. Switching away clears the selection, resets the presets to normal
		/// and restores real interactability from the same limits.
		/// </summary>
		private void OnInputControllerChanged(ControllerType type)
		{
			if (type == ControllerType.Joystick)
			{
				EventSystem.current.SetSelectedGameObject(confirmBuyButton.gameObject);
				plusButton.SetPreset(CurrentStagedPoints < config.MaxBuyAmount ? BUTTON_NORMAL_PRESET : BUTTON_FAKE_DISABLED_PRESET);
				minusButton.SetPreset(CurrentStagedPoints > config.MinBuyAmount ? BUTTON_NORMAL_PRESET : BUTTON_FAKE_DISABLED_PRESET);
				confirmBuyButton.SetPreset(HasEnoughMoney() ? BUTTON_NORMAL_PRESET : BUTTON_FAKE_DISABLED_PRESET);
				
				plusButton.interactable = true;
				minusButton.interactable = true;
				confirmBuyButton.interactable = true;
			}
			else
			{
				EventSystem.current.SetSelectedGameObject(null);
				plusButton.SetPreset(BUTTON_NORMAL_PRESET);
				minusButton.SetPreset(BUTTON_NORMAL_PRESET);
				confirmBuyButton.SetPreset(BUTTON_NORMAL_PRESET);
				
				plusButton.interactable = CurrentStagedPoints < config.MaxBuyAmount;
				minusButton.interactable = CurrentStagedPoints > config.MinBuyAmount;
				confirmBuyButton.interactable = HasEnoughMoney();
			}
		}
	}
}
