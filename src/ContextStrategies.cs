/*
 * What happens when one kitchen object is used on another: the strategy controller picks the first
 * strategy that fits a source and a destination (each marked by its ContextObjectData) and runs it.
 * A wasabi root used on the grater starts the grating minigame, during which the kitchen's own
 * clicks are off; the grater and a container used on each other collect one blob of grated wasabi
 * into the container.
 */
using System.Collections;
using System.Collections.Generic;
using ProductsTransformation;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Marks a kitchen object as a source or destination of context strategies.
    /// </summary>
    public class ContextObjectData : MonoBehaviour
    {
        public Clickable Owner => GetComponent<Clickable>();
    }

    public interface IContextStrategy
    {
        bool CanExecute(ContextObjectData source, ContextObjectData destination);
        void Execute(ContextObjectData source, ContextObjectData destination);
    }

    public class ContextStrategyController : LanleTix.Singleton<ContextStrategyController>
    {
        private readonly List<IContextStrategy> strategies = new List<IContextStrategy>
        {
            new GrateWasabiStrategy(),
            new CollectWasabiStrategy(),
        };

        public bool Execute(ContextObjectData source, ContextObjectData destination)
        {
            foreach (IContextStrategy strategy in strategies)
            {
                if (strategy.CanExecute(source, destination))
                {
                    strategy.Execute(source, destination);
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// A wasabi root on the upright, empty grater: each frame the minigame axes move the grating
    /// until its progress is full, which uses up the root; the exit input cancels it. Meanwhile the
    /// kitchen's pointer clicks nothing, so no second grating starts.
    /// </summary>
    public class GrateWasabiStrategy : IContextStrategy
    {
        private const int WASABI_ROOT_ID = (int) ProductID.Wasabi;

        public bool CanExecute(ContextObjectData source, ContextObjectData destination)
        {
            return source.Owner is ProductPart { ID: WASABI_ROOT_ID } && destination.Owner is WasabiGrater grater && grater.CanStartGrating();
        }

        public void Execute(ContextObjectData source, ContextObjectData destination)
        {
            var grater = (WasabiGrater) destination.Owner;
            grater.StartCoroutine(Grate(grater, (ProductPart) source.Owner));
        }

        private static IEnumerator Grate(WasabiGrater grater, ProductPart root)
        {
            WasabiGraterContextController contextController = grater.ContextController;
            contextController.Begin();
            Game.KitchenServices.KitchenInput.enabled = false;
            while (contextController.CurrentProgress01 < 1f)
            {
                yield return null;
                if (Game.Input.RightClick.GetButtonDown(true, string.Empty))
                {
                    grater.OnGratingCancelled();
                    contextController.End();
                    Game.KitchenServices.KitchenInput.enabled = true;
                    yield break;
                }

                contextController.ProcessMinigameInput(new Vector2(Game.Input.MinigameAxis1.GetAxis(), Game.Input.MinigameAxis2.GetAxis()));
            }

            grater.OnGratingCompleted();
            contextController.End();
            Game.KitchenServices.KitchenInput.enabled = true;
            Player.Detach(root);
            Object.Destroy(root.gameObject);
        }
    }

    /// <summary>
    /// The grater with wasabi left and a container, either used on the other: one grated wasabi
    /// blob goes into the container and the grater gives up one blob's worth.
    /// </summary>
    public class CollectWasabiStrategy : IContextStrategy
    {
        public static bool CanCollectWasabi(WasabiGrater grater, Container container)
        {
            return grater.CanCollectWasabi() && container != null;
        }

        public bool CanExecute(ContextObjectData source, ContextObjectData destination)
        {
            return Find(source, destination, out WasabiGrater grater, out Container container) && CanCollectWasabi(grater, container);
        }

        public void Execute(ContextObjectData source, ContextObjectData destination)
        {
            Find(source, destination, out WasabiGrater grater, out Container container);
            int blobId = Game.Configurations.Sushi.Common.WasabiData.WasabiBlobProductId;
            ProductTransformator.TryCreateObject(ObjectType.Product, blobId, container.MainSpawnPoint,
                blob => container.ContainsTrigger.Attach(blob.GetComponent<PhysicsController>(), blob.GetComponent<MovableBackup>(), null));
            grater.RemoveOneBlobsWorth();
        }

        private static bool Find(ContextObjectData source, ContextObjectData destination, out WasabiGrater grater, out Container container)
        {
            grater = source.Owner as WasabiGrater ?? destination.Owner as WasabiGrater;
            container = source.Owner as Container ?? destination.Owner as Container;
            return grater != null;
        }
    }
}
