/*
 * Reports to the tutorial whenever the rolling mat found in the kitchen object container is
 * clicked.
 */
using ObjectContainers;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerMakingMaki", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerMakingMaki")]
    public class SushiTutorialTriggerMakingMaki : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            var rollingMat = Game.KitchenServices.ObjectContainer.GetObject<RollingMat>();
            rollingMat.Clicked += OnEventRaised;
        }

        public override void Unregister()
        {
            var rollingMat = Game.KitchenServices.ObjectContainer.GetObject<RollingMat>();
            // Register assumes the mat exists, but here a null lookup just skips the unsubscribe.
            if (rollingMat != null)
            {
                rollingMat.Clicked -= OnEventRaised;
            }
        }
    }
}
