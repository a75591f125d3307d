/*
 * Trigger that plays its tutorial the first time the player buys or clicks one of a fixed set of
 * IDs. These are container 6612, clicked or bought as a stack; products 6101, 6102, 6115 or 6065
 * bought; infinite fluid products 6101, 6102 or 6115 clicked; and infinite spawn products or
 * product parts with ID 6065 clicked. All six subscriptions are removed on the first match.
 */
using Game;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Scriptable object used to show 'dish additions' tutorials.
    /// </summary>
    [CreateAssetMenu(
        fileName = FILE_BASE_PATH + "SushiTutorialTriggerDishAdditions",
        menuName = MENU_BASE_PATH + "SushiTutorialTriggerDishAdditions")]
    public class SushiTutorialTriggerDishAdditions : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            Product.OnBuy += OnProductBuy;
            Stack.OnBuy += OnStackBuy;
            Container.Clicked += OnContainerClicked;
            InfiniteFluidProduct.Clicked += OnInfiniteFluidProductClicked;
            InfiniteSpawnProduct.Clicked += OnInfiniteSpawnProductClicked;
            ProductPart.Clicked += OnProductPartClicked;
        }
        
        public override void Unregister()
        {
            Product.OnBuy -= OnProductBuy;
            Stack.OnBuy -= OnStackBuy;
            Container.Clicked -= OnContainerClicked;
            InfiniteFluidProduct.Clicked -= OnInfiniteFluidProductClicked;
            InfiniteSpawnProduct.Clicked -= OnInfiniteSpawnProductClicked;
            ProductPart.Clicked -= OnProductPartClicked;
        }
        
        private void OnContainerClicked(Container container)
        {
            if (container.id == 6612)
            {
                OnEventRaised();
            }
        }

        private void OnProductBuy(Product product)
        {
            if (product.ID == 6101 ||
                product.ID == 6102 ||
                product.ID == 6115 ||
                product.ID == 6065)
            {
                OnEventRaised();
            }
        }

        private void OnStackBuy(Clickable clickable)
        {
            // Stack purchases report a Clickable, so only a Container with ID 6612 counts.
            if (clickable is Container container && container.id == 6612)
            {
                OnEventRaised();
            }
        }
        
        private void OnInfiniteFluidProductClicked(int id)
        {
            // ID 6065 is absent here; its clicks reach the spawn and part handlers instead.
            if (id == 6101 ||
                id == 6102 ||
                id == 6115)
            {
                OnEventRaised();
            }
        }
        
        private void OnInfiniteSpawnProductClicked(int id)
        {
            if (id == 6065)
            {
                OnEventRaised();
            }
        }

        private void OnProductPartClicked(int id)
        {
            if (id == 6065)
            {
                OnEventRaised();
            }
        }
    }
}
