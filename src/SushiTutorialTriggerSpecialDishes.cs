/*
 * Reports to the tutorial when a special customer is clicked, or when the flag or a spawn point of
 * a special checkout slot is clicked. It works like the regular-dishes trigger, but it walks the
 * special checkout slots and also uses the static special-customer event.
 */
using ObjectContainers;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerSpecialDishes", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerSpecialDishes")]
    public class SushiTutorialTriggerSpecialDishes : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            SpecialCustomerBehaviour.SpecialCustomerClicked += OnEventRaised;

            var checkoutStand = Game.KitchenServices.ObjectContainer.GetObject<SushiCheckoutStand>();
            foreach (var checkoutSlot in checkoutStand.SpecialCheckoutSlots)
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
            // The static customer event is detached first, so it is removed even when the checkout
            // stand is missing and the method returns early below.
            SpecialCustomerBehaviour.SpecialCustomerClicked -= OnEventRaised;

            var checkoutStand = Game.KitchenServices.ObjectContainer.GetObject<SushiCheckoutStand>();
            if (checkoutStand == null)
            {
                return;
            }

            foreach (var checkoutSlot in checkoutStand.SpecialCheckoutSlots)
            {
                checkoutSlot.Flag.Clicked -= OnEventRaised;
                foreach (var spawnPoint in checkoutSlot.SlotSpawnPoints)
                {
                    spawnPoint.Clicked -= OnClicked;
                }
            }
        }

        /// <summary>
        /// Drops the clicked spawn point so that spawn point clicks can raise the same event as
        /// flag clicks.
        /// </summary>
        private void OnClicked(SushiCheckoutSpawnPoint clickedCheckout)
        {
            OnEventRaised();
        }
    }
}
