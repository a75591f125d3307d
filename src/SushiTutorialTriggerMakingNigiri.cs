/*
 * Reports to the tutorial whenever the nigiri creation stand is clicked. The stand is looked up in
 * the kitchen object container on both register and unregister rather than kept in a field.
 */
using ObjectContainers;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerMakingNigiri", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerMakingNigiri")]
    public class SushiTutorialTriggerMakingNigiri : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            var nigiriCreationStand = Game.KitchenServices.ObjectContainer.GetObject<NigiriCreationStand>();
            nigiriCreationStand.Clicked += OnEventRaised;
        }

        public override void Unregister()
        {
            var nigiriCreationStand = Game.KitchenServices.ObjectContainer.GetObject<NigiriCreationStand>();
            // Only this side checks for null; Register assumes the stand is already in the
            // container.
            if (nigiriCreationStand != null)
            {
                nigiriCreationStand.Clicked -= OnEventRaised;
            }
        }
    }
}
