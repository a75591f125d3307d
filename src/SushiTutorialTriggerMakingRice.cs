/*
 * Reports to the tutorial on any of three actions: clicking the rice cooker, buying rice, or
 * clicking a sushi oke. The oke click and the purchase are static events, while the cooker is
 * found through the kitchen object container.
 */
using ObjectContainers;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerMakingRice", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerMakingRice")]
    public class SushiTutorialTriggerMakingRice : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            var riceCooker = Game.KitchenServices.ObjectContainer.GetObject<RiceCooker>();
            riceCooker.Clicked += OnEventRaised;

            Product.OnBuy += OnProductOnBuy;

            SushiOke.Clicked += OnEventRaised;
        }

        public override void Unregister()
        {
            var riceCooker = Game.KitchenServices.ObjectContainer.GetObject<RiceCooker>();
            if (riceCooker != null)
            {
                riceCooker.Clicked -= OnEventRaised;
            }

            Product.OnBuy -= OnProductOnBuy;

            SushiOke.Clicked -= OnEventRaised;
        }

        /// <summary>
        /// Every product purchase arrives here. Only a purchase whose ID equals the rice product ID
        /// raises the event.
        /// </summary>
        private void OnProductOnBuy(Product obj)
        {
            if (obj.ID != (int) ProductID.Rice)
            {
                return;
            }

            OnEventRaised();
        }
    }
}
