/*
 * Trigger that ignores the inherited tutorialId and instead picks between two of its own IDs by
 * dish score. On each served dish, regular or ordered, a non-perfect rating plays the dish
 * evaluation tutorial and any other case plays the experience points tutorial, each only once and
 * one second later. Once both have been shown the trigger unregisters itself. Register resets both
 * flags, so a new registration starts again.
 */
using Game;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Scriptable object used to show 'dish evaluation' tutorials.
    /// </summary>
    [CreateAssetMenu(
        fileName = FILE_BASE_PATH + "SushiTutorialTriggerDishEvaluation",
        menuName = MENU_BASE_PATH + "SushiTutorialTriggerDishEvaluation")]
    public class SushiTutorialTriggerDishEvaluation : SushiTutorialTriggerBase
    {
        [SerializeField] private int dishEvaluationTutorialId;
        [SerializeField] private int experiencePointsTutorialId;
        
        private const float DELAY_IN_SECONDS = 1f;
        
        private bool dishEvaluationTutorialShown;
        private bool experiencePointsTutorialShown;

        public override void Register()
        {
            Game.CurrentSushiGameService.DishServe.RegularDishServed += OnRegularDishServed;
            Game.CurrentSushiGameService.DishServe.OrderDishServed += OnOrderDishServed;
            
            dishEvaluationTutorialShown = false;
            experiencePointsTutorialShown = false;
        }

        public override void Unregister()
        {
            Game.CurrentSushiGameService.DishServe.RegularDishServed -= OnRegularDishServed;
            Game.CurrentSushiGameService.DishServe.OrderDishServed -= OnOrderDishServed;
        }

        private void OnOrderDishServed(OrderDishServeResult result)
        {
            ShowProperTutorial(result.DishEvaluationData.Score);
        }

        private void OnRegularDishServed(RegularDishServeResult result)
        {
            ShowProperTutorial(result.DishEvaluationData.Score);
        }

        private void ShowProperTutorial(float score)
        {
            // Example: a first dish rated below perfect shows evaluation. A second dish of any
            // rating then takes the else branch and shows experience points, and the trigger
            // unregisters.
            if (GetDishRating(score) != DishRating.Perfect && !dishEvaluationTutorialShown)
            {
                Game.Coroutines.StartWaitForSeconds(() =>
                {
                    Game.CurrentSushiGameService.Tutorial.PlayTutorialVideo(dishEvaluationTutorialId);
                }, DELAY_IN_SECONDS);

                // Flags are set immediately rather than when the delayed video plays, so a second
                // dish served within the delay cannot queue it again.
                dishEvaluationTutorialShown = true;
            }
            else if (!experiencePointsTutorialShown)
            {
                Game.Coroutines.StartWaitForSeconds(() =>
                {
                    Game.CurrentSushiGameService.Tutorial.PlayTutorialVideo(experiencePointsTutorialId);
                }, DELAY_IN_SECONDS);
                
                experiencePointsTutorialShown = true;
            }

            if (dishEvaluationTutorialShown && experiencePointsTutorialShown)
            {
                // Unregisters here because OnEventRaised, which normally does it, is never called
                // by this trigger.
                Unregister();
            }
        }

        private static DishRating GetDishRating(float score)
        {
            // Converts the numeric score with the rating thresholds from the dish evaluation
            // configuration.
            return Game.Configurations.Sushi.DishEvaluation.ConfigData.GetCustomerRating(score);
        }
    }
}
