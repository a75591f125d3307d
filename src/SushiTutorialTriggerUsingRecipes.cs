/*
 * Reports to the tutorial when the recipes app opens on the phone.
 */
using Baking.GUI.PhoneUI;
using Sushi.GUI.Phone;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerUsingRecipes", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerUsingRecipes")]
    public class SushiTutorialTriggerUsingRecipes : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            PhoneController.Me.GetApp<SushiRecipesApp>().OnOpen += OnEventRaised;
        }

        public override void Unregister()
        {
            // Unsubscribing is skipped when no phone controller exists, while Register uses it
            // directly.
            var phoneController = PhoneController.Me;
            if (phoneController != null)
            {
                phoneController.GetApp<SushiRecipesApp>().OnOpen -= OnEventRaised;
            }
        }
    }
}
