/*
 * The example's checkout: a stand with two regular and two special slots (a flag and two plate
 * spots each, where a guest stands and what it faces), and what a player fills a plate with: a
 * plate, a nigiri lying ready, and free rice and salmon slice sources.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public SushiCheckoutStand CheckoutStand { get; private set; }
        public SushiPlateContainer Plate { get; private set; }
        public Nigiri ReadyNigiri { get; private set; }
        public InfiniteSpawnProduct RiceSource { get; private set; }
        public InfiniteSpawnProduct SalmonSliceSource { get; private set; }

        partial void BuildCheckout()
        {
            CheckoutStand = Add<SushiCheckoutStand>("CheckoutStand", new Vector3(-5f, 0f, -3.8f), collider: false);
            Wire(CheckoutStand, "regularCheckoutSlots", new List<SushiCheckoutSlot> { AddCheckoutSlot(-7.5f, true), AddCheckoutSlot(-6f, true) });
            Wire(CheckoutStand, "specialCheckoutSlots", new List<SushiCheckoutSlot> { AddCheckoutSlot(-4.5f, false), AddCheckoutSlot(-3f, false) });

            Plate = Add<SushiPlateContainer>("Plate", new Vector3(-7.5f, 0f, -2.3f));
            Plate.id = 6612;
            ReadyNigiri = Add<Nigiri>("Nigiri", new Vector3(-6.5f, 0f, -2.3f));
            ReadyNigiri.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
            ReadyNigiri.gameObject.AddComponent<PhysicsController>();
            ReadyNigiri.stats = new ProductPartStats { productID = 6001, quantity = 20f };
            ReadyNigiri.RecipeType = SushiRecipe.Type.Nigiri;
            ReadyNigiri.AddIngredient(new ProductPartStats { productID = 6041, quantity = 20f });
            RiceSource = Add<InfiniteSpawnProduct>("RiceSource", new Vector3(-5.5f, 0f, -2.3f));
            Wire(RiceSource, "id", 6001);
            SalmonSliceSource = Add<InfiniteSpawnProduct>("SalmonSliceSource", new Vector3(-4.5f, 0f, -2.3f));
            Wire(SalmonSliceSource, "id", 6041);
        }

        /// <summary>
        /// A slot at x: plate spots with flat colliders, so that a plate on one is what a click
        /// hits; the flag beside them; the guest's spot in front and the point it faces. Slots and
        /// spots are numbered, as a scene names copies, since a save finds a spot by its path.
        /// </summary>
        private SushiCheckoutSlot AddCheckoutSlot(float x, bool isRegular)
        {
            var slot = Add<SushiCheckoutSlot>($"CheckoutSlot ({CheckoutStand.transform.childCount})", new Vector3(x, 0f, -3.8f), CheckoutStand.transform, false);
            var spawnPoints = new List<SushiCheckoutSpawnPoint>();
            foreach (float z in new[] { -3.4f, -4.1f })
            {
                var spawnPoint = Add<SushiCheckoutSpawnPoint>($"PlateSpot ({spawnPoints.Count})", new Vector3(x, 0f, z), slot.transform);
                spawnPoint.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.02f, 0.5f);
                spawnPoints.Add(spawnPoint);
            }

            Wire(slot, "flag", Add<SushiCheckoutFlag>("Flag", new Vector3(x + 0.6f, 0f, -3.75f), slot.transform));
            Wire(slot, "slotSpawnPoints", spawnPoints);
            Wire(slot, "navMeshAgentTarget", Add<Transform>("NavMeshAgentTarget", new Vector3(x, 0f, -4.8f), slot.transform, false));
            Wire(slot, "lookAtTarget", Add<Transform>("LookAtTarget", new Vector3(x, 0f, -3.75f), slot.transform, false));
            Wire(slot, "isRegular", isRegular);
            return slot;
        }
    }
}
