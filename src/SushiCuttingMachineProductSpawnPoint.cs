/*
 * Acts as the lidded input of the slicing machine. A click with a valid held item opens the lid,
 * moves the product or the container's choppable parts in one by one, and then closes the lid.
 * Each registered product part is forwarded to the machine, and closing the lid raises Closed so
 * the machine can destroy the fed object. Hover and move requests are ignored unless the held item
 * passes the machine's checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pizza;
using Pizza.SausageFillOMatic.Packers;
using UnityEngine;
using LanleTix;

namespace Sushi
{
    public class SushiCuttingMachineProductSpawnPoint : AutomaticCutterProductSpawnPoint, IOpenable
    {
        [SerializeField] private SushiCuttingMachine cutterMachine;
        [SerializeField] private CutterMachineAnimationController cutterMachineAnimationController;
        
        public event Action Closed;
        
        public SushiCuttingMachine CutterMachine => cutterMachine;
        public bool IsOpened => cutterMachineAnimationController.IsOpened;

        /// <summary>
        /// Opens or closes the lid through the animation controller; onEnd runs when that animation
        /// finishes.
        /// </summary>
        public void OpenClose(bool shouldOpen = true, Action onEnd = null)
        {
            if (shouldOpen)
            {
                Open(onEnd);
            }
            else
            {
                Close(onEnd);
            }
        }

        private void Open(Action finishedCallback)
        {
            cutterMachineAnimationController.TryLiftTopBase(finishedCallback);
        }

        private void Close(Action finishedCallback)
        {
            // The Closed subscribers are combined with the callback at call time, so both run once
            // the lid is down; either may be null.
            Action localFinishedCallback = Closed + finishedCallback;
            cutterMachineAnimationController.TryLowerTopBase(localFinishedCallback);
        }

        /// <summary>
        /// Does nothing while the machine runs or when the held item is not accepted. Otherwise it
        /// opens the lid and moves the item in, and the move's end callback closes the lid.
        /// </summary>
        public override void OnLeftClick()
        {
            if (cutterMachine.IsRunning || !IsCorrectActiveMovable())
            {
                return;
            }
            
            Open(() =>
            {
                DetermineWhatToDoWithMovable(Player.Me.ActiveMovable, () => Close(null));
            });
        }

        /// <summary>
        /// The base registers the movable first. Product parts are then handed to the machine,
        /// which stores their stats or, if it refuses them, destroys them.
        /// </summary>
        public override void RegisterMovable(IMovable toRegister, bool copy, bool pay, bool playSound = true, bool fromSave = false)
        {
            base.RegisterMovable(toRegister, copy, pay, playSound, fromSave);

            if (toRegister is ProductPart productPart)
            {
                cutterMachine.AddProduct(productPart);
            }
        }
        
        public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
        {
            if (IsCorrectActiveMovable())
            {
                base.OnHover(over, beforeClick, lookForRange);
            }
        }

        private bool IsCorrectActiveMovable() => IsCorrectActiveMovable(out _);
        
        private bool IsCorrectActiveMovable(out CuttingMachineProductAddResult result)
        {
            if (Player.Me.ActiveMovable is ProductPart productPart)
            {
                return cutterMachine.IsCorrectActiveMovable(productPart, out result);
            }

            if (Player.Me.ActiveMovable is Container container)
            {
                return ContainerContainsCorrectProduct(container, out result);
            }

            result = CuttingMachineProductAddResult.Unknown;
            return false;
        }

        /// <summary>
        /// A refused item still gets its callback, so the lid opened in OnLeftClick closes again.
        /// </summary>
        protected override void DetermineWhatToDoWithMovable(IMovable movable, OnMoveEndCallback callback)
        {
            if (!IsCorrectActiveMovable())
            {
                callback?.Invoke();
                return;
            }
            
            base.DetermineWhatToDoWithMovable(movable, callback);
        }

        /// <summary>
        /// Same acceptance rule as the machine's own container check, but with no separate empty
        /// case. A container with no choppable parts yields an empty ID set and is reported as
        /// ContainerProductNotValid.
        /// </summary>
        private bool ContainerContainsCorrectProduct(Container container, out CuttingMachineProductAddResult result)
        {
            int currentProductID = cutterMachine.CurrentProductID;
            List<ProductPart> containerProductParts =  container.GetPartsThatCanBeChopped();
            
            if (currentProductID != int.MinValue)
            {
                bool canCut = containerProductParts.Any(element => cutterMachine.CanAddProduct(element));
                if (canCut)
                {
                    result = CuttingMachineProductAddResult.Ok;
                    return true;
                }

                result = CuttingMachineProductAddResult.ContainerDifferentProduct;
                return false;
            }

            HashSet<int> uniqueProducts = new HashSet<int>();
            containerProductParts.ForEach(element => uniqueProducts.Add(element.ID));

            result = CuttingMachineProductAddResult.Ok;
            
            bool shouldCut = uniqueProducts.Count == 1 && cutterMachine.IsProductValidForCutting(uniqueProducts.First());

            if (!shouldCut)
            {
                result = CuttingMachineProductAddResult.ContainerProductNotValid;
            }

            return result == CuttingMachineProductAddResult.Ok;
        }
        
        /// <summary>
        /// Moves the accepted parts in one at a time, with movingMultipleProductPartsDelay between
        /// them. The end callback is passed only to the last part's pick, or invoked directly when
        /// the last part is refused, so the lid closes once after the final move.
        /// </summary>
        protected override IEnumerator MoveProductsToAutomaticCutter(List<ProductPart> productPartsInContainer, OnMoveEndCallback callback)
        {
            // Iterates a copy, so changes to the passed list during the waits do not shift the
            // indices.
            List<ProductPart> productPartsToMove = new List<ProductPart>(productPartsInContainer);

            for (int currentIndex = 0; currentIndex < productPartsToMove.Count; currentIndex++)
            {
                if (!cutterMachine.CanAddProduct(productPartsToMove[currentIndex]))
                {
                    if (currentIndex == productPartsToMove.Count - 1)
                    {
                        callback?.Invoke();
                    }
                    
                    continue;
                }
                
                if (currentIndex != productPartsToMove.Count - 1)
                {
                    ActionsManager.Me.Pick(productPartsToMove[currentIndex], null, this, false, false);    
                }
                else
                {
                    ActionsManager.Me.Pick(productPartsToMove[currentIndex], callback, this, false, false);
                }

                yield return movingMultipleProductPartsDelay;
            }
        }
    }
}
