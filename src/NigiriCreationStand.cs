/*
 * The nigiri creation stand: rice blobs are put on it, and nigiri are formed into its slots. A
 * click raises Clicked and, with rice on the stand, starts the creation state machine, which the
 * stand updates every frame. While the machine shows the virtual cursor, the kitchen's own pointer
 * clicks nothing. Plain forms: a nigiri slides to its slot in a fixed time, a slot's hologram is an
 * object switched on and off, and a blob's outline is a flag (shown at once either way).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanleTix;
using Sushi.NigiriCreation;
using UnityEngine;

namespace Sushi
{
    public class NigiriCreationStand : RegisteredClickable
    {
        [SerializeField] private NigiriStandInteractionComponent interactionComponent;
        [SerializeField] private SlotSpawnPointManager slotSpawnPointManager;
        /// <summary>
        /// One hologram per slot, in the slot manager's order.
        /// </summary>
        [SerializeField] private List<GameObject> slotHolograms = new List<GameObject>();
        [SerializeField] private List<Product> spawners = new List<Product>();

        private FSM fsm;

        public event Action Clicked;

        public NigiriStandInteractionComponent InteractionComponent => interactionComponent;
        public SlotSpawnPointManager SlotSpawnPointManager => slotSpawnPointManager;

        public override void OnLeftClick()
        {
            Clicked?.Invoke();
            if (fsm?.CurrentState != null)
            {
                return;
            }

            // Nigiri already formed lie on the stand too, but they are no product to create from.
            var products = new ProductProviderCollection(
                GetComponentsInChildren<ProductPart>().Where(x => !(x is Nigiri)).ToList(), spawners);
            if (NigiriStandHelpers.TryGetBestQualityRiceBlobToCreateNigiri(products, out BlobProductPart riceBlob))
            {
                fsm = new FSM();
                fsm.ChangeState(new NigiriCreateState(fsm, new CreationStateContext(this, products), riceBlob));
            }
        }

        private void Update()
        {
            fsm?.Update();
        }

        public void ActivateHologramForSlot(SpawnPoint slot) => SetHologramActive(slot, true);

        public void DeactivateHologramForSlot(SpawnPoint slot) => SetHologramActive(slot, false);

        private void SetHologramActive(SpawnPoint slot, bool active)
        {
            int index = slotSpawnPointManager.IndexOf(slot);
            if (index >= 0 && index < slotHolograms.Count)
            {
                slotHolograms[index].SetActive(active);
            }
        }
    }

    /// <summary>
    /// Points the stand's virtual cursor into the kitchen and keeps what it hovers up to date.
    /// </summary>
    public class NigiriStandInteractionComponent : MonoBehaviour
    {
        private readonly VirtualCursorSelector selector = new VirtualCursorSelector();
        /// <summary>
        /// Which nigiri the shaping starts with.
        /// </summary>
        private Predicate<Nigiri> initialSelectedNigiri;

        public Clickable CurrentHoveredClickable => selector.TryGetTarget(out Clickable target) ? target : null;

        public void ShowVirtualCursor()
        {
            selector.Show();
            Game.KitchenServices.KitchenInput.enabled = false;
        }

        public void HideVirtualCursor()
        {
            selector.Hide();
            Game.KitchenServices.KitchenInput.enabled = true;
        }

        public void SetInitialSelectedNigiri(Predicate<Nigiri> predicate) => initialSelectedNigiri = predicate;

        private void Update()
        {
            if (selector.IsShown)
            {
                selector.UpdateTarget();
            }
        }
    }

    /// <summary>
    /// The stand's nigiri slots, in order; a slot is filled while it holds a living movable.
    /// </summary>
    public class SlotSpawnPointManager : MonoBehaviour
    {
        private const float MOVE_TIME = 0.25f;

        [SerializeField] private List<SpawnPoint> slots = new List<SpawnPoint>();

        public int IndexOf(SpawnPoint slot) => slots.IndexOf(slot);

        public SpawnPoint GetFirstEmpty() => slots.Find(IsEmpty);

        /// <summary>
        /// The first empty slot after the given one, going round to the start.
        /// </summary>
        public SpawnPoint GetNextEmpty(SpawnPoint current)
        {
            int start = slots.IndexOf(current);
            for (int i = 1; i <= slots.Count; i++)
            {
                SpawnPoint slot = slots[(start + i) % slots.Count];
                if (IsEmpty(slot))
                {
                    return slot;
                }
            }

            return null;
        }

        public bool HasAnyFilledSpawnPoint() => slots.Exists(x => !IsEmpty(x));

        public void TryMoveMovableToSlot(IMovable movable, Vector3 from, SpawnPoint slot, Action onSuccess, Action onFail)
        {
            if (slot == null || slot.IsLocked || !IsEmpty(slot))
            {
                onFail?.Invoke();
                return;
            }

            StartCoroutine(Move(movable, from, slot, onSuccess));
        }

        private static bool IsEmpty(SpawnPoint slot) => slot.spawn == null || slot.spawn.gameObject == null;

        private static IEnumerator Move(IMovable movable, Vector3 from, SpawnPoint slot, Action onSuccess)
        {
            var part = movable as ProductPart;
            if (part != null)
            {
                part.IsMoving = true;
            }

            for (float time = 0f; time < MOVE_TIME; time += Time.deltaTime)
            {
                movable.transform.position = Vector3.Lerp(from, slot.transform.position, time / MOVE_TIME);
                yield return null;
            }

            slot.RegisterMovable(movable, false, false);
            if (part != null)
            {
                part.IsMoving = false;
            }

            onSuccess?.Invoke();
        }
    }

    /// <summary>
    /// A spot on the stand where rice is put down: what lies on it belongs to the stand, on the
    /// layer where the stand's virtual cursor looks.
    /// </summary>
    public class NigiriStandRiceSpot : SpawnPoint
    {
        public override void RegisterMovable(IMovable toRegister, bool copy, bool pay, bool playSound = true, bool fromSave = false)
        {
            base.RegisterMovable(toRegister, copy, pay, playSound, fromSave);
            toRegister.gameObject.layer = LayerMask.NameToLayer("IngredientArea");
        }
    }

    public class Nigiri : SushiProductPart
    {
    }

    public class BlobProductPart : SushiProductPart
    {
        private bool outlineShown;

        public void ShowOutline(bool show, bool instant) => outlineShown = show;
    }

    public static class NigiriStandHelpers
    {
        public static bool HasEnoughQuantityToCreateNigiri(BlobProductPart blob) =>
            blob != null && blob.stats.quantity >= GetNigiriRiceAmount();

        public static float GetNigiriRiceAmount() => Game.Configurations.Sushi.Rice.NigiriRiceAmount;

        /// <summary>
        /// The existing cooked-rice blob of the highest quality that holds enough rice for a nigiri.
        /// </summary>
        public static bool TryGetBestQualityRiceBlobToCreateNigiri(ProductProviderCollection products, out BlobProductPart blob)
        {
            blob = products.ProductIds
                .Where(Game.Configurations.Sushi.Rice.IsCookedRice)
                .SelectMany(id => products.GetProvider(id).ExistingParts)
                .OfType<BlobProductPart>()
                .Where(HasEnoughQuantityToCreateNigiri)
                .OrderByDescending(x => x.stats.quality)
                .FirstOrDefault();
            return blob != null;
        }
    }

    public static class BlobProductHelpers
    {
        /// <summary>
        /// Takes grams from the blob; a blob left with nothing is destroyed.
        /// </summary>
        public static void RemoveMassFromBlob(BlobProductPart blob, float mass, out bool blobIsEmptied)
        {
            blob.stats.quantity = Mathf.Max(0f, blob.stats.quantity - mass);
            blobIsEmptied = blob.stats.quantity <= 0f;
            if (blobIsEmptied)
            {
                UnityEngine.Object.Destroy(blob.gameObject);
            }
        }
    }

    public static class SushiHelpers
    {
        /// <summary>
        /// A new nigiri made of the given rice, at the given place.
        /// </summary>
        public static Nigiri SpawnNigiri(Vector3 position, ProductPartStats riceStats)
        {
            var nigiriObject = new GameObject("Nigiri");
            nigiriObject.transform.position = position;
            nigiriObject.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
            nigiriObject.AddComponent<PhysicsController>();
            var nigiri = nigiriObject.AddComponent<Nigiri>();
            nigiri.stats = riceStats;
            nigiri.RecipeType = SushiRecipe.Type.Nigiri;
            return nigiri;
        }
    }
}

namespace Sushi.NigiriCreation
{
    /// <summary>
    /// The state the creation hands over to, in which the formed nigiri are shaped. Plain form: it
    /// shapes nothing, and the exit input leaves it, so that a click on the stand creates again.
    /// </summary>
    public class NigiriShapingState : LanleTix.FSM.State
    {
        private readonly CreationStateContext context;

        public NigiriShapingState(LanleTix.FSM fsm, CreationStateContext context) : base(fsm)
        {
            this.context = context;
        }

        public override void OnUpdate()
        {
            if (Game.Input.RightClick.GetButtonDown(true, "pizza_exit_decorate"))
            {
                Exit();
            }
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
