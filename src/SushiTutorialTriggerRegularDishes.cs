/*
 * Reports to the tutorial when the flag of a regular checkout slot, or any spawn point in such a
 * slot, is clicked. Register walks every regular slot of the checkout stand and subscribes to the
 * flag and to each spawn point. Unregister walks the same structure to detach.
 */
using ObjectContainers;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerRegularDishes", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerRegularDishes")]
    public class SushiTutorialTriggerRegularDishes : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            var checkoutStand = Game.KitchenServices.ObjectContainer.GetObject<SushiCheckoutStand>();
            foreach (var checkoutSlot in checkoutStand.RegularCheckoutSlots)
            {
                checkoutSlot.Flag.Clicked += OnEventRaised;
                foreach (var spawnPoint in checkoutSlot.SlotSpawnPoints)
                {
                    spawnPoint.Clicked += OnClicked;
                }
            }
        }

        public override void Unregister()
        {
            var checkoutStand = Game.KitchenServices.ObjectContainer.GetObject<SushiCheckoutStand>();
            // With no checkout stand there is nothing to detach, so the method returns before
            // touching any slot.
            if (checkoutStand == null)
            {
                return;
            }

            foreach (var checkoutSlot in checkoutStand.RegularCheckoutSlots)
            {
                checkoutSlot.Flag.Clicked -= OnEventRaised;
                foreach (var spawnPoint in checkoutSlot.SlotSpawnPoints)
                {
                    spawnPoint.Clicked -= OnClicked;
                }
            }
        }

        /// <summary>
        /// Spawn point clicks carry the clicked spawn point, which this trigger does not use, so
        /// this adapter drops it and raises the event.
        /// </summary>
        private void OnClicked(SushiCheckoutSpawnPoint clickedCheckout)
        {
            OnEventRaised();
        }
    }
}
