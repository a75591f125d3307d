/*
 * Reports to the tutorial when the player opens the perks app on the phone.
 */
using Baking.GUI.PhoneUI;
using Sushi.GUI.Phone;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerPerksAndSkills", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerPerksAndSkills")]
    public class SushiTutorialTriggerPerksAndSkills : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            // Register assumes PhoneController.Me is set; only Unregister guards against it being
            // null.
            PhoneController.Me.GetApp<SushiPerksApp>().OnOpen += OnEventRaised;
        }

        public override void Unregister()
        {
            var phoneController = PhoneController.Me;
            if (phoneController != null)
            {
                phoneController.GetApp<SushiPerksApp>().OnOpen -= OnEventRaised;
            }
        }
    }
}
