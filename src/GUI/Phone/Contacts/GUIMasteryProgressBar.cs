/*
 * Serializable helper, not a component; the owning view calls UpdateState. It measures XP progress
 * from the level where the current belt was awarded to the level of the next belt. It moves a
 * slider to that fraction. The back bar is colored with the achieved belt and the front bar with
 * the next one. A black belt shows a full bar with no back color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.GUI.Phone.Contacts
{
	[System.Serializable]
	public class GUIMasteryProgressBar
	{
		[SerializeField] private Image underlayBar;
		[SerializeField] private Image underlayBarOverlay;
		[SerializeField] private Image overlayBar;
		[SerializeField] private Slider slider;
		[SerializeField] private Vector2 sliderMinMax;

		public void UpdateState()
		{
			var playerStats = Game.CurrentSushiGameService.PlayerStats;
			var level = playerStats.CurrentLevel;

			var endBelt = playerStats.AchievedBelt;

			if (endBelt == MasteryBelt.Black)
			{
				SetGUI(1f, MasteryBelt.None, MasteryBelt.Black);
				return;
			}
            
			var configuration = Game.Configurations.Sushi.Progression;

			// Highest level at or below the current one whose rewards award a belt, or 0 when none
			// does.
			var startBeltLevel = GetCurrentBeltLevel(configuration, level);
            
			GetNextBelt(configuration, startBeltLevel, out var nextBeltLevel, out var nextBelt);

			var levelUpXpFromBelt = SumLevelXp(configuration, startBeltLevel, level);
            
			// Example: belt awarded at 5, current level 7, next belt at 10, 100 XP per level and
			// 30 accumulated give (200 + 30) / (200 + 300) = 0.46.
			var currentValue = levelUpXpFromBelt + playerStats.AccumulatedExp;
			var totalValue = levelUpXpFromBelt + SumLevelXp(configuration, level, nextBeltLevel);

			var percent = (float) currentValue / totalValue;
                
			SetGUI(percent, endBelt, nextBelt);
		}

		private void SetGUI(float progress, MasteryBelt backBelt, MasteryBelt frontBelt)
		{
			// Progress maps into the slider range, for example a range of 0.2 to 0.9 turns 0.46
			// into 0.522.
			slider.value = Mathf.Lerp(sliderMinMax.x, sliderMinMax.y, progress);
			overlayBar.color = GetBeltColor(frontBelt);
			underlayBar.color = GetBeltColor(backBelt);
			// The overlay shows only when the back belt color is mostly opaque.
			underlayBarOverlay.enabled = underlayBar.color.a > 0.5f;
		}

		private Color GetBeltColor(MasteryBelt belt)
		{
			return Game.Configurations.Sushi.Progression.GetBeltColor(belt);
		}

		/// <summary>
		/// Sums the XP needed to leave each level from startLevel up to endLevel - 1; levels
		/// without a configured value add nothing.
		/// </summary>
		private static int SumLevelXp(Sushi.Configuration.SushiProgressionConfiguration configuration, int startLevel, int endLevel)
		{
			var xp = 0;
			for (var i = startLevel; i < endLevel; i++)
			{
				if (configuration.TryGetRequiredExpForNext(i, out var levelXp))
				{
					xp += levelXp;
				}
			}

			return xp;
		}

		private static int GetCurrentBeltLevel(Sushi.Configuration.SushiProgressionConfiguration configuration, int currentLevel)
		{
			for (var i = currentLevel; i >= 0; i--)
			{
				if (configuration.TryGetRewards(i, out var rewards) && rewards.AwardedBelt != MasteryBelt.None)
				{
					return i;
				}
			}

			return 0;
		}

		private static void GetNextBelt(Sushi.Configuration.SushiProgressionConfiguration configuration, int previousBeltLevel, out int level, out MasteryBelt belt)
		{
			for (var i = previousBeltLevel + 1; i <= configuration.MaxLevel; i++)
			{
				if (configuration.TryGetRewards(i, out var rewards) && rewards.AwardedBelt != MasteryBelt.None)
				{
					level = i;
					belt = rewards.AwardedBelt;
					return;
				}
			}

			// When no later level awards a belt, the maximum level and belt are used.
			level = configuration.MaxLevel;
			belt = configuration.MaxBelt;
		}
	}
}
