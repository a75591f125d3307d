/*
 * Reports to the tutorial on three actions: clicking the wasabi grater, clicking a product part
 * with the wasabi ID, or buying wasabi. All three are static events, so neither method needs an
 * object lookup or a null check.
 */
namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerUsingWasabi", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerUsingWasabi")]
    public class SushiTutorialTriggerUsingWasabi : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            WasabiGrater.Clicked += OnEventRaised;
            ProductPart.Clicked += OnProductPartClicked;
            Product.OnBuy += OnProductBuy;
        }

        public override void Unregister()
        {
            WasabiGrater.Clicked -= OnEventRaised;
            ProductPart.Clicked -= OnProductPartClicked;
            Product.OnBuy -= OnProductBuy;
        }

        /// <summary>
        /// Product part clicks pass only the ID. Any ID other than wasabi is ignored.
        /// </summary>
        private void OnProductPartClicked(int id)
        {
            if (id == (int) ProductID.Wasabi)
            {
                OnEventRaised();
            }
        }

        private void OnProductBuy(Product product)
        {
            if (product.ID == (int) ProductID.Wasabi)
            {
                OnEventRaised();
            }
        }
    }
}
