/*
 * The nigiri creation stand: rice blobs are put on it, and nigiri are formed into its slots. A
 * click raises Clicked and, with rice on the stand, starts the creation state machine.
 */
using System;
using System.Collections.Generic;
using Sushi.NigiriCreation;
using UnityEngine;

namespace Sushi
{
    public class NigiriCreationStand : RegisteredClickable
    {
        [SerializeField] private NigiriStandInteractionComponent interactionComponent;
        [SerializeField] private SlotSpawnPointManager slotSpawnPointManager;

        public event Action Clicked;

        public NigiriStandInteractionComponent InteractionComponent => interactionComponent;
        public SlotSpawnPointManager SlotSpawnPointManager => slotSpawnPointManager;

        public override void OnLeftClick()
        {
            Clicked?.Invoke();
        }

        public void ActivateHologramForSlot(SpawnPoint slot)
        {
            throw new NotImplementedException("The nigiri stand is issue 7.");
        }

        public void DeactivateHologramForSlot(SpawnPoint slot)
        {
            throw new NotImplementedException("The nigiri stand is issue 7.");
        }
    }

    public class NigiriStandInteractionComponent : MonoBehaviour
    {
        public Clickable CurrentHoveredClickable => throw new NotImplementedException("The nigiri stand is issue 7.");

        public void ShowVirtualCursor() => throw new NotImplementedException("The nigiri stand is issue 7.");

        public void HideVirtualCursor() => throw new NotImplementedException("The nigiri stand is issue 7.");

        public void SetInitialSelectedNigiri(Predicate<Nigiri> predicate) => throw new NotImplementedException("The nigiri stand is issue 7.");
    }

    public class SlotSpawnPointManager : MonoBehaviour
    {
        [SerializeField] private List<SpawnPoint> slots = new List<SpawnPoint>();

        public SpawnPoint GetFirstEmpty() => throw new NotImplementedException("The nigiri stand is issue 7.");

        public SpawnPoint GetNextEmpty(SpawnPoint current) => throw new NotImplementedException("The nigiri stand is issue 7.");

        public bool HasAnyFilledSpawnPoint() => throw new NotImplementedException("The nigiri stand is issue 7.");

        public void TryMoveMovableToSlot(IMovable movable, Vector3 from, SpawnPoint slot, Action onSuccess, Action onFail)
        {
            throw new NotImplementedException("The nigiri stand is issue 7.");
        }
    }

    public class Nigiri : SushiProductPart
    {
    }

    public class BlobProductPart : SushiProductPart
    {
        public void ShowOutline(bool show, bool instant) => throw new NotImplementedException("The nigiri stand is issue 7.");
    }

    public static class NigiriStandHelpers
    {
        public static bool HasEnoughQuantityToCreateNigiri(BlobProductPart blob) => throw new NotImplementedException("The nigiri stand is issue 7.");

        public static float GetNigiriRiceAmount() => Game.Configurations.Sushi.Rice.NigiriRiceAmount;

        public static bool TryGetBestQualityRiceBlobForToCreateNigiri(ProductProviderCollection products, out BlobProductPart blob)
        {
            throw new NotImplementedException("The nigiri stand is issue 7.");
        }
    }

    public static class BlobProductHelpers
    {
        public static void RemoveMassFromBlob(BlobProductPart blob, float mass, out bool blobIsEmptied)
        {
            throw new NotImplementedException("The nigiri stand is issue 7.");
        }
    }

    public static class SushiHelpers
    {
        public static Nigiri SpawnNigiri(Vector3 position, ProductPartStats riceStats) => throw new NotImplementedException("The nigiri stand is issue 7.");
    }
}

namespace Sushi.NigiriCreation
{
    /// <summary>
    /// The state the creation hands over to, in which the formed nigiri are shaped.
    /// </summary>
    public class NigiriShapingState : LanleTix.FSM.State
    {
        private readonly CreationStateContext context;

        public NigiriShapingState(LanleTix.FSM fsm, CreationStateContext context) : base(fsm)
        {
            this.context = context;
        }
    }
}

namespace Sushi.NigiriCreation
{
    public enum ProductSourceType
    {
        SelectedProductPart,
        FromSpawner,
        AnyPossible,
    }
}
