/*
 * The slicing machine station of the example kitchen: the machine with its lidded product input,
 * the place for the receiving container, the start and empty buttons and the timer, beside a
 * salmon spawner and a plate stack that a player feeds it from.
 */
using Pizza.SausageFillOMatic.Packers;
using UnityEngine;
using UnityEngine.UI;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public SushiCuttingMachine CuttingMachine { get; private set; }
        public PushButton CuttingStartButton { get; private set; }
        public PushButton CuttingEmptyButton { get; private set; }
        public Text CuttingTimeText { get; private set; }
        public Product SalmonProduct { get; private set; }
        public Stack PlateStack { get; private set; }

        partial void BuildCuttingMachine()
        {
            // The machine keeps the default box collider; every part below is its child, placed in
            // world coordinates around it.
            CuttingMachine = Add<SushiCuttingMachine>("CuttingMachine", new Vector3(-6f, 0f, 3f));
            Transform machine = CuttingMachine.transform;
            // The lid and both spawn points take no collider, so the pointer cannot hit them; the
            // two buttons below keep theirs.
            var lid = Add<CutterMachineAnimationController>("Lid", new Vector3(-6f, 0.3f, 3f), machine, false);
            var productSpawnPoint = Add<SushiCuttingMachineProductSpawnPoint>("ProductSpawnPoint", new Vector3(-6f, 0.1f, 3f), machine, false);
            var containerSpawnPoint = Add<SpawnPoint>("ContainerSpawnPoint", new Vector3(-6f, 0f, 2.3f), machine, false);
            CuttingStartButton = Add<PushButton>("StartButton", new Vector3(-5.2f, 0f, 3.3f), machine);
            CuttingEmptyButton = Add<PushButton>("EmptyButton", new Vector3(-5.2f, 0f, 2.7f), machine);
            // The listeners are added now rather than queued, so a push on the start button calls
            // Cut and a push on the empty button calls EmptyContent.
            CuttingStartButton.OnPush.AddListener(CuttingMachine.Cut);
            CuttingEmptyButton.OnPush.AddListener(CuttingMachine.EmptyContent);
            // Only the start button gets a renderer with a named material; the visuals receive it
            // as buttonRenderer.
            var buttonRenderer = CuttingStartButton.gameObject.AddComponent<MeshRenderer>();
            buttonRenderer.sharedMaterial = new Material { name = "cutting_machine_button" };
            CuttingTimeText = Add<Text>("Timer", new Vector3(-6f, 0.3f, 3.5f), machine, false);
            // The visuals sit at the machine's own position and get the owner, the timer text and
            // the button renderer through wiring.
            var visuals = Add<SushiCuttingMachineVisuals>("Visuals", machine.position, machine, false);

            Wire(CuttingMachine, "cutterMachineProductSpawnPoint", productSpawnPoint);
            Wire(CuttingMachine, "containerSpawnPoint", containerSpawnPoint);
            Wire(CuttingMachine, "startActionButton", CuttingStartButton);
            Wire(CuttingMachine, "emptyContentButton", CuttingEmptyButton);
            Wire(CuttingMachine, "visuals", visuals);
            // The product spawn point and the machine refer to each other, and the lid is handed
            // to the spawn point, not to the machine.
            Wire(productSpawnPoint, "cutterMachine", CuttingMachine);
            Wire(productSpawnPoint, "cutterMachineAnimationController", lid);
            Wire(visuals, "owner", CuttingMachine);
            Wire(visuals, "timeText", CuttingTimeText);
            Wire(visuals, "buttonRenderer", buttonRenderer);

            SalmonProduct = Add<Product>("Salmon", new Vector3(-7.5f, 0f, 3.5f));
            Wire(SalmonProduct, "id", 6040);
            // The stack's containerId, 6612, matches the id set on the checkout plate.
            PlateStack = Add<Stack>("Plates", new Vector3(-7.5f, 0f, 2.3f));
            Wire(PlateStack, "containerId", 6612);
        }
    }
}
