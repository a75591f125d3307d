/*
 * Reports to the tutorial when the fish cutting board is clicked or the better sushi knife is
 * clicked. Both are static click events.
 */
using ObjectContainers;
using UnityEngine;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerNigiriIngredients", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerNigiriIngredients")]
    public class SushiTutorialTriggerNigiriIngredients : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            KnifeBetter.Clicked += OnKnifeClicked;
            FishCuttingBoard.Clicked += OnEventRaised;
        }

        public override void Unregister()
        {
            KnifeBetter.Clicked -= OnKnifeClicked;
            FishCuttingBoard.Clicked -= OnEventRaised;
        }

        /// <summary>
        /// Every knife click arrives here. A knife whose id differs from the better sushi knife
        /// product ID is ignored.
        /// </summary>
        private void OnKnifeClicked(KnifeBetter clickedKnife)
        {
            if (clickedKnife.id == (int) ProductID.SushiKnifeBetter)
            {
                OnEventRaised();
            }
        }
    }
}
