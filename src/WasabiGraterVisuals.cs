/*
 * Holds the painted state of the grater surface: a square ARGB32 render texture created at Start,
 * a painted mesh whose material carries the stain mask maps, and a result mesh that displays them.
 * UpdateMaterials copies the stain mask into the render texture and assigns it as the result's
 * height-blend map, with the stain normal map as its flow map. The brush calls UpdateMaterials
 * after every stamp, PaintData's Initialized event triggers it, and Clear wipes the stains and
 * reapplies them. Until Start has run, the renderers are null and UpdateMaterials does nothing.
 */
using UnityEngine;
using UnityEngine.Rendering;
using LanleTix;

namespace Sushi
{
    public class WasabiGraterVisuals : MonoBehaviour
    {
        /// <summary>
        /// Shader property IDs are resolved once and shared by all instances.
        /// </summary>
        private static readonly int FlowMap = Shader.PropertyToID("_FlowMap");
        private static readonly int HeightBlendMap = Shader.PropertyToID("_HeightBlendMap");
        private static readonly int StainMaskMap = Shader.PropertyToID("_StainMaskMap");
        private static readonly int StainMaskNormalMap = Shader.PropertyToID("_StainMaskNormalMap");
        
        /// <summary>
        /// Pixel size of both sides of the square mask texture.
        /// </summary>
        [SerializeField] private int maskRenderTextureSize;
        [SerializeField] private GameObject paintedMeshObject;
        [SerializeField] private GameObject resultMeshObject;
        [SerializeField] private PaintData paintData;
        [SerializeField, ReadOnly] private RenderTexture paintedMaskRenderTexture;
        private MeshRenderer paintedMeshObjectRenderer;
        private MeshRenderer resultMeshObjectRenderer;
        
        public RenderTexture PaintedMaskRenderTexture
        {
            get => paintedMaskRenderTexture;
            private set => paintedMaskRenderTexture = value;
        }
        
        public PaintData PaintData => paintData;

        #region Unity lifecycle

        protected virtual void Start()
        {
            // Initialize runs before subscribing, so the renderers are ready whenever Initialized
            // fires.
            Initialize();
            paintData.Initialized += UpdateMaterials;
        }

        protected virtual void OnDestroy()
        {
            paintData.Initialized -= UpdateMaterials;
            Destroy(PaintedMaskRenderTexture);
        }

        #endregion

        #region Private methods

        private void Initialize()
        {
            PaintedMaskRenderTexture = CreateRenderTexture(maskRenderTextureSize, RenderTextureFormat.ARGB32);

            paintedMeshObjectRenderer = paintedMeshObject.gameObject.GetComponent<MeshRenderer>();
            resultMeshObjectRenderer = resultMeshObject.gameObject.GetComponent<MeshRenderer>();
        }

        private RenderTexture CreateRenderTexture(int size, RenderTextureFormat textureFormat)
        {
            // Depth 0 gives no depth buffer; random write is enabled before the texture is first
            // used.
            return new RenderTexture(size, size, 0, textureFormat)
            {
                enableRandomWrite = true
            };
        }

        #endregion

        #region Public methods

        public void Clear()
        {
            paintData.TryClearStainsTextures();

            UpdateMaterials();
        }

        public void UpdateMaterials()
        {
            // Guards calls that arrive before Start has initialised the renderers.
            if (paintedMeshObjectRenderer == null)
            {
                return;
            }
            
            Texture paintedMaskMap = paintedMeshObjectRenderer.material.GetTexture(StainMaskMap);
            Texture paintedMaskNormalMap = paintedMeshObjectRenderer.material.GetTexture(StainMaskNormalMap);

            // The copy is skipped when there is no mask yet, but both result textures are still
            // assigned below, even if the normal map is null.
            if (paintedMaskMap != null)
            {
                Graphics.Blit(paintedMaskMap, PaintedMaskRenderTexture);
            }
            
            resultMeshObjectRenderer.material.SetTexture(FlowMap, paintedMaskNormalMap);
            resultMeshObjectRenderer.material.SetTexture(HeightBlendMap, PaintedMaskRenderTexture);
        }

        #endregion
    }
}
