/*
 * The checkout stand where dishes are handed to guests. Each slot has spawn points where plates
 * are put, a flag, the spot where a guest stands and the point it faces. Regular slots serve
 * the dish on them to a regular customer when their flag is clicked; special slots serve their
 * guest's order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Serving points are grouped on the stand into regular and special slot lists, and the stand
    /// registers itself with the kitchen's object container for as long as it exists. Each slot
    /// tracks at most one occupying customer and listens to its flag, whose left clicks are
    /// forwarded as an event. A checkout spawn point announces its own clicks before running the
    /// base placement.
    /// </summary>
    public class SushiCheckoutStand : MonoBehaviour
    {
        [SerializeField] private List<SushiCheckoutSlot> regularCheckoutSlots = new List<SushiCheckoutSlot>();
        [SerializeField] private List<SushiCheckoutSlot> specialCheckoutSlots = new List<SushiCheckoutSlot>();

        public IReadOnlyList<SushiCheckoutSlot> RegularCheckoutSlots => regularCheckoutSlots;
        public IReadOnlyList<SushiCheckoutSlot> SpecialCheckoutSlots => specialCheckoutSlots;

        private void Awake()
        {
            // If KitchenServices or its container is missing, registration is skipped without
            // error; the matching unregistration in OnDestroy is skipped the same way.
            Game.KitchenServices?.ObjectContainer?.RegisterObject(this);
        }

        private void OnDestroy()
        {
            Game.KitchenServices?.ObjectContainer?.UnRegisterObject(this);
        }
    }

    public class SushiCheckoutSlot : MonoBehaviour
    {
        [SerializeField] private SushiCheckoutFlag flag;
        [SerializeField] private List<SushiCheckoutSpawnPoint> slotSpawnPoints = new List<SushiCheckoutSpawnPoint>();
        [SerializeField] private Transform navMeshAgentTarget;
        [SerializeField] private Transform lookAtTarget;
        [SerializeField] private bool isRegular;

        public SushiCheckoutFlag Flag => flag;
        public IReadOnlyList<SushiCheckoutSpawnPoint> SlotSpawnPoints => slotSpawnPoints;
        public Transform NavMeshAgentTarget => navMeshAgentTarget;
        public Transform LookAtTarget => lookAtTarget;
        public SushiCustomer Occupant { get; private set; }
        public bool IsOccupied => Occupant != null;

        /// <summary>
        /// Occupying always replaces any earlier occupant. Releasing clears the slot only when the
        /// given customer is the current occupant, so a guest that leaves cannot free a slot
        /// another guest has since taken.
        /// </summary>
        public void SetOccupied(SushiCustomer customer, bool occupied)
        {
            if (occupied)
            {
                Occupant = customer;
            }
            else if (Occupant == customer)
            {
                Occupant = null;
            }
        }

        private void Awake()
        {
            // The flag field must be assigned, or Awake throws.
            flag.Clicked += OnFlagClicked;
        }

        private void OnDestroy()
        {
            flag.Clicked -= OnFlagClicked;
        }

        private void OnFlagClicked()
        {
            // On a non-regular slot a flag click does nothing. On a regular slot the serve result
            // is discarded.
            if (isRegular)
            {
                SushiDishServeMethods.TryServeRegularDish(this, out _);
            }
        }
    }

    public class SushiCheckoutFlag : Clickable
    {
        public event Action Clicked;

        public override void OnLeftClick()
        {
            Clicked?.Invoke();
        }
    }

    public class SushiCheckoutSpawnPoint : SpawnPoint
    {
        public event Action<SushiCheckoutSpawnPoint> Clicked;

        public override void OnLeftClick()
        {
            // Listeners run before the base class may place the player's held movable, so they see
            // the point as it was before the click.
            Clicked?.Invoke(this);
            base.OnLeftClick();
        }
    }
}
