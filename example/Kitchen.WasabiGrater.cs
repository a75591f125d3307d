/*
 * The example's wasabi station: an upright grater with its grating parts (brush, handle with the
 * grated root's visuals, the painted surface and its result), a wasabi root to buy and a container
 * to collect the grated wasabi into, a mixing spoon beside them, and a free counter spot with a flat
 * collider where a carried bowl, grater or tool is put down (a click on what lies there hits that).
 */
using UnityEngine;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public WasabiGrater WasabiGrater { get; private set; }
        public Product WasabiRoot { get; private set; }
        public Container WasabiContainer { get; private set; }
        public PaintData WasabiPaintData { get; private set; }
        public SushiMixingSpoon MixingSpoon { get; private set; }
        public SpawnPoint WasabiCounterSpot { get; private set; }

        partial void BuildWasabiGrater()
        {
            // Every grating part is placed at this one position; only the painted mesh is offset,
            // 0.1 below it.
            var position = new Vector3(4f, 0f, -3f);
            WasabiGrater = Add<WasabiGrater>("WasabiGrater", position);
            // ContextObjectData goes on the grater's own object, beside the WasabiGrater
            // component.
            WasabiGrater.gameObject.AddComponent<ContextObjectData>();
            Transform grater = WasabiGrater.transform;

            // Parts built with collider false carry no default box; under the visuals the paint
            // collider added below is the only collider.
            var controller = Add<WasabiGraterContextController>("Grating", position, grater, false);
            var brush = Add<WasabiGraterBrush>("Brush", position, controller.transform, false);
            var brushMesh = Add<Transform>("BrushMesh", position, brush.transform, false);
            var handle = Add<WasabiGraterHandle>("Handle", position, controller.transform, false);
            var productVisuals = Add<WasabiGraterProductVisuals>("ProductVisuals", position, handle.transform, false);
            // This root's renderer is the one whose _MainTex offset the product visuals move, and
            // its Animator is handed over for the GratingProgress property; the root starts
            // inactive.
            var productRoot = Add<MeshRenderer>("WasabiRoot", position, productVisuals.transform, false);
            productRoot.gameObject.AddComponent<Animator>();
            productRoot.gameObject.SetActive(false);

            var visuals = Add<WasabiGraterVisuals>("Visuals", position, grater, false);
            WasabiPaintData = Add<PaintData>("PaintedMesh", position + Vector3.down * 0.1f, visuals.transform, false);
            WasabiPaintData.gameObject.AddComponent<MeshRenderer>();
            // The paint collider is a flat 0.4 by 0.4 square, 0.01 thick.
            var paintCollider = WasabiPaintData.gameObject.AddComponent<BoxCollider>();
            paintCollider.size = new Vector3(0.4f, 0.01f, 0.4f);
            var result = Add<MeshRenderer>("ResultMesh", position, visuals.transform, false);

            Wire(WasabiGrater, "contextController", controller);
            Wire(WasabiGrater, "visuals", visuals);
            Wire(controller, "brush", brush);
            Wire(controller, "visuals", visuals);
            Wire(controller, "graterHandle", handle);
            // The rect starts at -0.2 on both axes and is 0.4 wide and tall, so it spans -0.2 to
            // 0.2, the same extent as the 0.4 paint collider.
            Wire(controller, "gratingAreaRect", new Rect(-0.2f, -0.2f, 0.4f, 0.4f));
            Wire(controller, "progressMultiplier", 0.5f);
            Wire(brush, "brushMeshObject", brushMesh.gameObject);
            // The brush paints with size 0.02, and distanceBetweenPaints is set to 0.05.
            Wire(brush, "brushData", new BrushData { size = 0.02f });
            Wire(brush, "distanceBetweenPaints", 0.05f);
            Wire(brush, "visuals", visuals);
            Wire(handle, "productVisuals", productVisuals);
            // The handle's localEndPosition is 0.1 down, the same drop as the painted mesh has
            // below the grater.
            Wire(handle, "localEndPosition", new Vector3(0f, -0.1f, 0f));
            Wire(productVisuals, "visualsRoot", productRoot.gameObject);
            Wire(productVisuals, "offsetToApplyRenderer", productRoot);
            Wire(productVisuals, "offsetToApplyTextureName", "_MainTex");
            Wire(productVisuals, "offsetSpeed", 1f);
            Wire(productVisuals, "animator", productRoot.GetComponent<Animator>());
            Wire(productVisuals, "gratingProgressPropertyName", "GratingProgress");
            Wire(visuals, "maskRenderTextureSize", 32);
            Wire(visuals, "paintedMeshObject", WasabiPaintData.gameObject);
            Wire(visuals, "resultMeshObject", result.gameObject);
            // The visuals get both the painted mesh's object and its PaintData, which in turn
            // holds the paint collider.
            Wire(visuals, "paintData", WasabiPaintData);
            Wire(WasabiPaintData, "paintCollider", paintCollider);

            // The wasabi root box, the bowl and the spoon keep the default box colliders, so each
            // of them can be clicked.
            WasabiRoot = Add<Product>("WasabiRootBox", new Vector3(3f, 0f, -3f));
            Wire(WasabiRoot, "id", (int) ProductID.Wasabi);
            WasabiContainer = Add<Container>("WasabiBowl", new Vector3(5f, 0f, -3f));
            MixingSpoon = Add<SushiMixingSpoon>("MixingSpoon", new Vector3(6f, 0f, -3f));
            WasabiCounterSpot = Add<SpawnPoint>("WasabiCounterSpot", new Vector3(4f, 0f, -4f));
            // The counter spot's cube collider is flattened to 0.5 by 0.5 and 0.02 thick, so an
            // object lying on it is what a click hits first.
            WasabiCounterSpot.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.02f, 0.5f);
        }
    }
}
