/*
 * A state of the nigiri stand's state machine in which the player turns cooked rice into nigiri on
 * the stand's empty slots. Each create input clones the current rice blob's stats with the nigiri
 * rice amount, spawns a nigiri and moves it to the current slot. It then removes that rice from
 * the blob and, if too little remains, switches to the best-quality rice blob left. Input is
 * locked while the nigiri moves. On success the next empty slot is chosen; when no slot or rice
 * remains, the machine changes to NigiriShapingState.
 */
using Baking.GUI.PhoneUI;
using Sushi.GUI.Phone.Gacha;
using UnityEngine;
using LanleTix;

namespace Sushi.NigiriCreation
{
    public class NigiriCreateState : FSM.State
    {
        private readonly CreationStateContext context;
        /// <summary>
        /// Holds the nigiri spawned last; on exit it becomes the stand's initially selected nigiri.
        /// </summary>
        private Nigiri spawnedNigiri;
        private SpawnPoint currentSpawnPoint;
        /// <summary>
        /// Holds the rice source for new nigiri. It can become null after RefreshCurrentRiceBlob
        /// when no other blob qualifies.
        /// </summary>
        private BlobProductPart currentRiceBlob;
        /// <summary>
        /// Set while a spawned nigiri moves to its slot, so OnUpdate ignores every input until one
        /// of the move callbacks clears it.
        /// </summary>
        private bool isLocked;

        private NigiriCreationStand Stand => context.Stand;

        public NigiriCreateState(FSM fsm, CreationStateContext context, BlobProductPart currentRiceBlob) : base(fsm)
        {
            this.context = context;
            this.currentRiceBlob = currentRiceBlob;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            ShowCurrentRiceBlobOutline();

            Stand.InteractionComponent.ShowVirtualCursor();

            currentSpawnPoint = Stand.SlotSpawnPointManager.GetFirstEmpty();
            Stand.ActivateHologramForSlot(currentSpawnPoint);
        }

        public override void OnExit()
        {
            base.OnExit();

            Stand.InteractionComponent.HideVirtualCursor();

            if (spawnedNigiri != null)
            {
                Stand.InteractionComponent.SetInitialSelectedNigiri(x => x == spawnedNigiri);
            }

            if (currentSpawnPoint != null)
            {
                Stand.DeactivateHologramForSlot(currentSpawnPoint);
            }

            // The rice may have run out, leaving currentRiceBlob null, so the outline is hidden
            // only when a blob remains.
            if (currentRiceBlob != null)
            {
                HideCurrentRiceBlobOutline();
            }
        }

        public override void OnUpdate()
        {
            if (isLocked)
            {
                return;
            }

            HandleRiceBlobSelection();
            HandleCreation();
            HandleExiting();
        }

        private void ShowCurrentRiceBlobOutline()
        {
            currentRiceBlob.ShowOutline(true, false);
        }

        private void HideCurrentRiceBlobOutline()
        {
            currentRiceBlob.ShowOutline(false, false);
        }

        private void HandleRiceBlobSelection()
        {
            if (!TryGetValidHoveredRiceBlob(out BlobProductPart hoveredRiceBlob))
            {
                return;
            }

            if (Game.Input.LeftClick.GetButtonDown(true, "decorate_with_this") == false)
            {
                return;
            }

            HideCurrentRiceBlobOutline();
            currentRiceBlob = hoveredRiceBlob;
            ShowCurrentRiceBlobOutline();
        }

        /// <summary>
        /// A hovered clickable qualifies only if it is a blob product part, holds enough rice for
        /// one nigiri and has a cooked-rice ID. Otherwise result is reset to null.
        /// </summary>
        private bool TryGetValidHoveredRiceBlob(out BlobProductPart result)
        {
            result = Stand.InteractionComponent.CurrentHoveredClickable as BlobProductPart;
            if (result != null
                && NigiriStandHelpers.HasEnoughQuantityToCreateNigiri(result)
                && Game.Configurations.Sushi.Rice.IsCookedRice(result.ID) == true)
            {
                return true;
            }

            result = null;
            return false;
        }

        private void HandleCreation()
        {
            if (!TriggeredCreateInput())
            {
                return;
            }

            SpawnNigiriForCurrentSlot();
        }

        private bool TriggeredCreateInput()
        {
            return Game.Input.SpecialAction.GetButtonDown(true, "create_nigiri");
        }

        private void SpawnNigiriForCurrentSlot()
        {
            // The lock is set first so no further input is handled until the move reports back.
            // The nigiri must exist before it is moved, and its quantity is read when subtracting
            // from the blob, before the blob is refreshed.
            isLocked = true;
            SpawnNigiriWithDelayedVisualRefresh();
            MoveSpawnedNigiriToSlot();
            SubtractSpawnedNigiriQuantityFromRiceBlob();
            RefreshCurrentRiceBlob();
        }

        private void SpawnNigiriWithDelayedVisualRefresh()
        {
            // Starts from a clone of the blob's stats and replaces only the quantity with the
            // nigiri rice amount.
            ProductPartStats riceStats = currentRiceBlob.stats.Clone();

            riceStats.quantity = NigiriStandHelpers.GetNigiriRiceAmount();
            spawnedNigiri = SushiHelpers.SpawnNigiri(currentRiceBlob.transform.position, riceStats);
            Game.Coroutines.StartWaitForNextFrame(() => { spawnedNigiri.TriggerBlendTextures(); });
        }

        private void MoveSpawnedNigiriToSlot()
        {
            Stand.SlotSpawnPointManager.TryMoveMovableToSlot(spawnedNigiri, spawnedNigiri.transform.position, currentSpawnPoint,
                HandleOnNigiriMoveSuccessful, HandleOnNigiriMoveUnsuccessful);
        }

        private void SubtractSpawnedNigiriQuantityFromRiceBlob()
        {
            // The amount removed is the nigiri's own quantity. An emptied blob is also dropped
            // from its provider so it is no longer offered as an existing part.
            BlobProductHelpers.RemoveMassFromBlob(currentRiceBlob, spawnedNigiri.stats.quantity, out bool blobIsEmptied);
            if (blobIsEmptied && context.Products.TryGetProvider(currentRiceBlob.ID, out var riceBlobProvider))
            {
                riceBlobProvider.RemoveExistingInstance(currentRiceBlob);
            }
        }

        private void RefreshCurrentRiceBlob()
        {
            // When the blob can no longer make a nigiri, its outline is hidden and the
            // best-quality rice blob from the providers replaces it and is outlined, which may
            // leave null.
            if (!NigiriStandHelpers.HasEnoughQuantityToCreateNigiri(currentRiceBlob))
            {
                currentRiceBlob.ShowOutline(false, false);

                if (NigiriStandHelpers.TryGetBestQualityRiceBlobToCreateNigiri(context.Products, out currentRiceBlob))
                {
                    ShowCurrentRiceBlobOutline();
                }
            }
        }


        private void HandleOnNigiriMoveSuccessful()
        {
            isLocked = false;
            Stand.DeactivateHologramForSlot(currentSpawnPoint);
            // The null check comes first, so with no rice left TrySelectNextSlot is not called and
            // currentSpawnPoint keeps the filled slot.
            if (currentRiceBlob == null || !TrySelectNextSlot())
            {
                fsm.ChangeState(new NigiriShapingState(fsm, context));
            }
            else
            {
                Stand.ActivateHologramForSlot(currentSpawnPoint);
            }
        }

        private bool TrySelectNextSlot()
        {
            currentSpawnPoint = Stand.SlotSpawnPointManager.GetNextEmpty(currentSpawnPoint);
            return currentSpawnPoint != null;
        }

        private void HandleOnNigiriMoveUnsuccessful()
        {
            isLocked = false;
            Stand.DeactivateHologramForSlot(currentSpawnPoint);
            Debug.LogError($"This shouldn't happen.");
            fsm.ChangeState(new NigiriShapingState(fsm, context));
        }

        /// <summary>
        /// Right click has two meanings: once any slot holds a nigiri it switches to shaping, and
        /// on an empty stand it leaves the state through Exit.
        /// </summary>
        private void HandleExiting()
        {
            if (Stand.SlotSpawnPointManager.HasAnyFilledSpawnPoint())
            {
                if (Game.Input.RightClick.GetButtonDown(true, "shape_nigiri"))
                {
                    fsm.ChangeState(new NigiriShapingState(fsm, context));
                }
            }
            else
            {
                if (Game.Input.RightClick.GetButtonDown(true, "pizza_exit_decorate"))
                {
                    Exit();
                }
            }
        }
    }
}
