/*
 * Trigger that plays its tutorial on whichever comes first: a click on the clock interactable or
 * the shutters, or the day phase changing from Evening to Regular. The first match unsubscribes
 * all three handlers through OnEventRaised.
 */
using Game;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Scriptable object used to show 'day phases' tutorials.
    /// </summary>
    [CreateAssetMenu(
        fileName = FILE_BASE_PATH + "SushiTutorialTriggerDayPhases",
        menuName = MENU_BASE_PATH + "SushiTutorialTriggerDayPhases")]
    public class SushiTutorialTriggerDayPhases : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            SushiClockInteractable.Clicked += OnClockOrShuttersClicked;
            SushiShutters.Clicked += OnClockOrShuttersClicked;
            
            Game.CurrentSushiGameService.SushiTime.CurrentPhaseChanged += OnDayPhaseChanged;
        }
        
        public override void Unregister()
        {
            SushiClockInteractable.Clicked -= OnClockOrShuttersClicked;
            SushiShutters.Clicked -= OnClockOrShuttersClicked;
            
            Game.CurrentSushiGameService.SushiTime.CurrentPhaseChanged -= OnDayPhaseChanged;
        }
        
        /// <summary>
        /// The click events expect a bool result; this handler always returns true after raising
        /// the tutorial.
        /// </summary>
        private bool OnClockOrShuttersClicked()
        {
            OnEventRaised();

            return true;
        }

        private void OnDayPhaseChanged(SushiDayPhase previous, SushiDayPhase current)
        {
            // Only this one transition counts; any other phase change is ignored.
            if (previous == SushiDayPhase.Evening && current == SushiDayPhase.Regular)
            {
                OnEventRaised();
            }
        }
    }
}
