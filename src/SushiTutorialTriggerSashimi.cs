/*
 * Reports to the tutorial when the player clicks a sushi product part whose product ID is a
 * sashimi cut, through the static click event of those parts.
 */
using Game.Configurations.Sushi;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerSashimi", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerSashimi")]
    public class SushiTutorialTriggerSashimi : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            SushiProductPart.Clicked += OnSushiProductPartClicked;
        }

        public override void Unregister()
        {
            SushiProductPart.Clicked -= OnSushiProductPartClicked;
        }

        /// <summary>
        /// Parts of any other cut are ignored. The check reads the product ID from the part's
        /// stats.
        /// </summary>
        private void OnSushiProductPartClicked(SushiProductPart clickedPart)
        {
            if (SushiCutProducts.IsSashimiCut(clickedPart.stats.productID))
            {
                OnEventRaised();
            }
        }
    }
}
