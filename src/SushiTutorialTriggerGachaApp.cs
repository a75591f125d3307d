/*
 * Reports to the tutorial through OnEventRaised when the player opens the gacha app on the phone,
 * by subscribing to that app's open event.
 */
using Baking.GUI.PhoneUI;
using Sushi.GUI.Phone.Gacha;
using UnityEngine;

namespace Sushi
{
    [CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerGachaApp", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerGachaApp")]
    public class SushiTutorialTriggerGachaApp : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            PhoneController.Me.GetApp<SushiGachaApp>().OnOpen += OnEventRaised;
        }

        public override void Unregister()
        {
            var phoneController = PhoneController.Me;
            // Register uses PhoneController.Me without a check, but here a missing phone
            // controller skips the unsubscribe instead of throwing.
            if (phoneController != null)
            {
                phoneController.GetApp<SushiGachaApp>().OnOpen -= OnEventRaised;
            }
        }
    }
}
