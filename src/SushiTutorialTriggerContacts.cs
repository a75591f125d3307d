/*
 * Trigger that plays its tutorial the first time the sushi contacts app on the phone opens.
 * Register needs PhoneController.Me to exist, while Unregister is skipped when it is null.
 */
using Game;
using Baking.GUI.PhoneUI;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Scriptable object used to show 'contacts' tutorials.
    /// </summary>
    [CreateAssetMenu(
        fileName = FILE_BASE_PATH + "SushiTutorialTriggerContacts",
        menuName = MENU_BASE_PATH + "SushiTutorialTriggerContacts")]
    public class SushiTutorialTriggerContacts : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            PhoneController.Me.GetApp<Sushi.GUI.Phone.SushiContactsApp>().OnOpen += OnEventRaised;
        }

        public override void Unregister()
        {
            PhoneController phoneController = PhoneController.Me;
            
            // Without this check, unregistering after the phone controller is gone would throw
            // instead of doing nothing.
            if (phoneController != null)
            {
                phoneController.GetApp<Sushi.GUI.Phone.SushiContactsApp>().OnOpen -= OnEventRaised;
            }
        }
    }
}
