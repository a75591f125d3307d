/*
 * Reports to the tutorial through the static click event of the tamagoyaki pan, so a click on any
 * pan counts and no object lookup or null check is needed.
 */
using Baking.GUI.PhoneUI;
using Sushi.GUI.Phone.Gacha;
using UnityEngine;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerMakingTamagoyaki", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerMakingTamagoyaki")]
    public class SushiTutorialTriggerMakingTamagoyaki : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            TamagoyakiPan.Clicked += OnEventRaised;
        }

        public override void Unregister()
        {
            TamagoyakiPan.Clicked -= OnEventRaised;
        }
    }
}
