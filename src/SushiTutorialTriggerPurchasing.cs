/*
 * Reports to the tutorial when the shop app opens on the phone or when the interactable door is
 * clicked. Register expects both the phone controller and the door controller to exist. Unregister
 * checks each one separately, so a missing one does not stop the other from being detached.
 */
using Baking.GUI.PhoneUI;
using CS.InteractableDoor;
using ObjectContainers;
using Sushi.GUI.Phone;
using UnityEngine;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerPurchasing", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerPurchasing")]
    public class SushiTutorialTriggerPurchasing : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            var phoneApp = PhoneController.Me.GetApp<SushiShopApp>();
            phoneApp.OnOpen += OnEventRaised;

            var interactableDoorController = Game.KitchenServices.ObjectContainer.GetObject<InteractableDoorController>();
            interactableDoorController.DoorClicked += OnEventRaised;
        }

        public override void Unregister()
        {
            var phoneController = PhoneController.Me;
            if (phoneController != null)
            {
                phoneController.GetApp<SushiShopApp>().OnOpen -= OnEventRaised;
            }

            // The door controller is looked up again here instead of being kept from Register.
            var interactableDoorController = Game.KitchenServices.ObjectContainer.GetObject<InteractableDoorController>();
            if (interactableDoorController != null)
            {
                interactableDoorController.DoorClicked -= OnEventRaised;
            }
        }
    }
}
