/*
 * Trigger that plays its tutorial when the player combines a sushi plate and a sushi product part,
 * in either order. Either a part is clicked while a plate is held, or a plate container is clicked
 * while a part is held.
 */
using Game;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Scriptable object used to show 'decoration mode' tutorials.
    /// </summary>
    [CreateAssetMenu(
        fileName = FILE_BASE_PATH + "SushiTutorialTriggerDecorationMode",
        menuName = MENU_BASE_PATH + "SushiTutorialTriggerDecorationMode")]
    public class SushiTutorialTriggerDecorationMode : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            SushiProductPart.Clicked += OnSushiProductPartClicked;
            Container.Clicked += OnContainerClicked;
        }
        
        public override void Unregister()
        {
            SushiProductPart.Clicked -= OnSushiProductPartClicked;
            Container.Clicked -= OnContainerClicked;
        }

        private void OnSushiProductPartClicked(SushiProductPart _)
        {
            if (Player.Me.ActiveMovable is SushiPlateContainer)
            {
                // A part clicked while holding anything other than a plate is ignored.
                OnEventRaised();
            }
        }
        
        private void OnContainerClicked(Container container)
        {
            // Both conditions must hold: the clicked container is a plate and the held item is a
            // product part.
            if (container is SushiPlateContainer && Player.Me.ActiveMovable is SushiProductPart)
            {
                OnEventRaised();
            }
        }
    }
}
