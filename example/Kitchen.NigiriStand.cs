/*
 * The example's nigiri stand: the stand with its interaction component, three slots with their
 * holograms (no collider, so that a click reaches the nigiri on a slot), a cooked-rice spawner
 * beside it, a rice blob on it (on the IngredientArea layer, where the virtual cursor looks) and a
 * free rice spot with a flat collider, where bought rice is put down. Beside it the maki cutting
 * projector and the labels of a cutting summary.
 */
using System.Collections.Generic;
using Sushi.GUI;
using TMPro;
using UnityEngine;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public NigiriCreationStand NigiriStand { get; private set; }
        public BlobProductPart RiceBlob { get; private set; }
        public Product RiceSpawner { get; private set; }
        public NigiriStandRiceSpot RiceSpot { get; private set; }
        public List<SpawnPoint> NigiriSlots { get; } = new List<SpawnPoint>();
        public List<GameObject> NigiriHolograms { get; } = new List<GameObject>();
        public SushiMakiCuttingProjector MakiCuttingProjector { get; private set; }
        public CuttingSummary CuttingSummary { get; } = new CuttingSummary();

        partial void BuildNigiriStand()
        {
            var origin = new Vector3(5.5f, 0f, 3.5f);
            // The interaction component comes first, so its hovered target is fresh when the stand
            // updates its state.
            var interaction = Add<NigiriStandInteractionComponent>("NigiriStand", origin);
            NigiriStand = interaction.gameObject.AddComponent<NigiriCreationStand>();
            var slots = Add<SlotSpawnPointManager>("NigiriSlots", origin, NigiriStand.transform, false);
            for (int i = 0; i < 3; i++)
            {
                var position = origin + new Vector3(i - 1f, 0f, -1f);
                NigiriSlots.Add(Add<SpawnPoint>("NigiriSlot" + i, position, NigiriStand.transform, false));
                var hologram = new GameObject("NigiriHologram" + i);
                hologram.transform.SetParent(NigiriStand.transform, false);
                hologram.transform.position = position;
                hologram.SetActive(false);
                NigiriHolograms.Add(hologram);
            }

            RiceSpawner = Add<Product>("CookedRice", origin + new Vector3(2f, 0f, 0f));
            Wire(RiceSpawner, "id", 6001);
            RiceBlob = Add<BlobProductPart>("RiceBlob", origin + new Vector3(1f, 0f, 0f), NigiriStand.transform);
            RiceBlob.gameObject.layer = INGREDIENT_AREA_LAYER;
            RiceBlob.stats = new ProductPartStats { productID = 6001, quantity = 40f, quality = 0.8f };
            RiceSpot = Add<NigiriStandRiceSpot>("RiceSpot", origin + new Vector3(0f, 0f, 1f), NigiriStand.transform);
            RiceSpot.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.02f, 0.5f);

            Wire(NigiriStand, "interactionComponent", interaction);
            Wire(NigiriStand, "slotSpawnPointManager", slots);
            Wire(NigiriStand, "slotHolograms", new List<GameObject>(NigiriHolograms));
            Wire(NigiriStand, "spawners", new List<Product> { RiceSpawner });
            Wire(slots, "slots", new List<SpawnPoint>(NigiriSlots));

            MakiCuttingProjector = Add<SushiMakiCuttingProjector>("MakiCuttingProjector", new Vector3(-7f, 0f, -4f), collider: false);
            string[] pieces = { "leftProjector", "middleProjector", "rightProjector" };
            for (int i = 0; i < pieces.Length; i++)
            {
                var projector = Add<Projector>(pieces[i], Vector3.zero, MakiCuttingProjector.transform, false);
                projector.transform.localPosition = new Vector3(i * 0.5f, 0f, 0f);
                projector.orthographicSize = i == 1 ? 0.05f : 0.1f;
                Wire(MakiCuttingProjector, pieces[i], projector);
            }

            foreach (string label in new[] { "cutCountLabel", "failedCutsLabel", "successfulCutsLabel" })
            {
                Wire(CuttingSummary, label, Add<TextMeshProUGUI>(label, Vector3.zero, collider: false));
            }
        }
    }
}
