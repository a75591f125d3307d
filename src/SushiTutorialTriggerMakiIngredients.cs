/*
 * Reports to the tutorial when the cutting machine is clicked, or when a knife context trigger
 * reports a wrong-context attempt made with the maki knife. Register needs the cutting machine to
 * be in the kitchen object container. Unregister accepts a missing machine and null triggers.
 */
using ObjectContainers;

namespace Sushi
{
    [UnityEngine.CreateAssetMenu(fileName = "Assets/DLC_Sushi/Data/TutorialTriggers/SushiTutorialTriggerMakiIngredients", menuName = "Sushi/TutorialTriggers/SushiTutorialTriggerMakiIngredients")]
    public class SushiTutorialTriggerMakiIngredients : SushiTutorialTriggerBase
    {
        public override void Register()
        {
            var cuttingMachine = Game.KitchenServices.ObjectContainer.GetObject<SushiCuttingMachine>();
            cuttingMachine.Clicked += OnEventRaised;

            // Unregister runs the same query with the same false argument, so it detaches from the
            // triggers it gets back then.
            var cuttingTriggers = Game.KitchenServices.ObjectContainer.GetObjects<SushiKnifeContextTrigger>(false);
            foreach (var knifeContextTrigger in cuttingTriggers)
            {
                knifeContextTrigger.TriedWrongContext += OnTriedWrongContext;
            }
        }

        public override void Unregister()
        {
            var cuttingMachine = Game.KitchenServices.ObjectContainer.GetObject<SushiCuttingMachine>();
            if (cuttingMachine != null)
            {
                cuttingMachine.Clicked -= OnEventRaised;
            }

            var cuttingTriggers = Game.KitchenServices.ObjectContainer.GetObjects<SushiKnifeContextTrigger>(false);
            foreach (var knifeContextTrigger in cuttingTriggers)
            {
                if (knifeContextTrigger != null)
                {
                    knifeContextTrigger.TriedWrongContext -= OnTriedWrongContext;
                }
            }
        }

        /// <summary>
        /// Wrong-context attempts with any other knife are ignored. Only the maki knife's asset id
        /// raises the event, and this path passes TutorialId explicitly.
        /// </summary>
        private void OnTriedWrongContext(IMovable heldKnife)
        {
            if (heldKnife.AssetId == (int) ProductID.KnifeForMaki)
            {
                OnEventRaised(TutorialId);
            }
        }
    }
}
