/*
 * Reports to the tutorial through the static tempura container click event, which needs no lookup
 * and so no null check when unsubscribing.
 */
using Sushi.GUI.Phone.Gacha;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerMakingTempura", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerMakingTempura")]
    public class SushiTutorialTriggerMakingTempura : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            TempuraContainer.Clicked += OnEventRaised;
        }

        public override void Unregister()
        {
            TempuraContainer.Clicked -= OnEventRaised;
        }
    }
}
