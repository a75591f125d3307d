/*
 * The input spawn point of an automatic cutter. A held product part is moved in through
 * ActionsManager; a container has its choppable parts moved in one by one with a delay between
 * them, and the end callback runs after the last. The lid animation of such a machine lifts and
 * lowers its top over a set time, calling back when it is up or down (a plain form of the
 * animation: it waits the clip's length).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sushi;
using UnityEngine;

namespace Pizza.SausageFillOMatic.Packers
{
    public class AutomaticCutterProductSpawnPoint : SpawnPoint
    {
        [SerializeField] private float movingMultipleProductPartsDelaySeconds = 0.25f;

        protected WaitForSeconds movingMultipleProductPartsDelay;

        public override void Awake()
        {
            base.Awake();
            movingMultipleProductPartsDelay = new WaitForSeconds(movingMultipleProductPartsDelaySeconds);
        }

        protected virtual void DetermineWhatToDoWithMovable(IMovable movable, OnMoveEndCallback callback)
        {
            if (movable is ProductPart productPart)
            {
                ActionsManager.Me.Pick(productPart, callback, this, false, false);
            }
            else if (movable is Container container)
            {
                StartCoroutine(MoveProductsToAutomaticCutter(container.GetPartsThatCanBeChopped(), callback));
            }
            else
            {
                callback?.Invoke();
            }
        }

        protected virtual IEnumerator MoveProductsToAutomaticCutter(List<ProductPart> productPartsInContainer, OnMoveEndCallback callback)
        {
            for (int i = 0; i < productPartsInContainer.Count; i++)
            {
                ActionsManager.Me.Pick(productPartsInContainer[i], i == productPartsInContainer.Count - 1 ? callback : null, this, false, false);
                yield return movingMultipleProductPartsDelay;
            }
        }
    }

    public class CutterMachineAnimationController : MonoBehaviour
    {
        [SerializeField] private float topBaseMoveSeconds = 0.5f;

        private bool isMoving;

        public bool IsOpened { get; private set; }

        public bool TryLiftTopBase(Action onLifted) => TryMoveTopBase(true, onLifted);

        public bool TryLowerTopBase(Action onLowered) => TryMoveTopBase(false, onLowered);

        private bool TryMoveTopBase(bool open, Action onEnd)
        {
            if (isMoving)
            {
                return false;
            }

            if (IsOpened == open)
            {
                onEnd?.Invoke();
                return true;
            }

            StartCoroutine(MoveTopBase(open, onEnd));
            return true;
        }

        private IEnumerator MoveTopBase(bool open, Action onEnd)
        {
            isMoving = true;
            yield return new WaitForSeconds(topBaseMoveSeconds);
            isMoving = false;
            IsOpened = open;
            onEnd?.Invoke();
        }
    }
}
