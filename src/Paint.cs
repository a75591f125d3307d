/*
 * Texture painting, in a plain form: painting is a renderer's work, so here a stamp is recorded on
 * the painted object's stain mask texture as a filled disc at the hit point, and counted; a stamp
 * with the brush's rotation marks the stain normal (flow) map the same way, its colour giving the
 * direction. The hit point maps onto the texture through the paint collider's bounds seen from above.
 * A save keeps both maps' raw pixels.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Sushi
{
    [Serializable]
    public class BrushData
    {
        public float size = 0.01f;
        public Color color = Color.white;
    }

    public readonly struct PaintInfoData
    {
        public PaintInfoData(RaycastHit hit, BrushData brush, Vector3 position, Vector3 direction, int paintStain = 0)
        {
            Hit = hit;
            Brush = brush;
            Position = position;
            Direction = direction;
            PaintStain = paintStain;
        }

        public RaycastHit Hit { get; }
        public BrushData Brush { get; }
        public Vector3 Position { get; }
        public Vector3 Direction { get; }
        public int PaintStain { get; }
    }

    /// <summary>
    /// The paintable surface of an object: its collider and its stain mask textures, which Start
    /// creates on its renderer's material before raising Initialized.
    /// </summary>
    public class PaintData : MonoBehaviour
    {
        private static readonly int StainMaskMap = Shader.PropertyToID("_StainMaskMap");
        private static readonly int StainMaskNormalMap = Shader.PropertyToID("_StainMaskNormalMap");

        [SerializeField] private int id;
        [SerializeField] private Collider paintCollider;
        [SerializeField] private int textureSize = 64;
        private Texture2D stainMask;
        private Texture2D stainNormalMap;

        public event Action Initialized;

        public int Id => id;
        public Collider Collider => paintCollider;
        public PaintData ClonedObject { get; private set; }
        /// <summary>
        /// Stamps on the stain mask since it was last cleared.
        /// </summary>
        public int StampCount { get; private set; }

        private void Start()
        {
            stainMask = new Texture2D(textureSize, textureSize);
            stainNormalMap = new Texture2D(textureSize, textureSize);
            Material material = GetComponent<Renderer>().material;
            material.SetTexture(StainMaskMap, stainMask);
            material.SetTexture(StainMaskNormalMap, stainNormalMap);
            Initialized?.Invoke();
        }

        public bool TryClearStainsTextures()
        {
            if (stainMask == null)
            {
                return false;
            }

            stainMask.SetPixels(new Color[textureSize * textureSize]);
            stainNormalMap.SetPixels(new Color[textureSize * textureSize]);
            StampCount = 0;
            return true;
        }

        /// <summary>
        /// Both stain maps' raw pixels, the mask's then the normal map's, as a save keeps them.
        /// </summary>
        public byte[] StainsData => stainMask.GetRawTextureData().Concat(stainNormalMap.GetRawTextureData()).ToArray();

        public void LoadStains(byte[] data)
        {
            stainMask.LoadRawTextureData(data[..(data.Length / 2)]);
            stainNormalMap.LoadRawTextureData(data[(data.Length / 2)..]);
            stainMask.Apply();
            stainNormalMap.Apply();
        }

        public void Stamp(PaintInfoData paintInfo, Color color, bool stainMaskStamp)
        {
            Texture2D texture = stainMaskStamp ? stainMask : stainNormalMap;
            Bounds bounds = paintCollider.bounds;
            float centreX = (paintInfo.Hit.point.x - bounds.min.x) / bounds.size.x * textureSize;
            float centreY = (paintInfo.Hit.point.z - bounds.min.z) / bounds.size.z * textureSize;
            float radius = Mathf.Max(1f, paintInfo.Brush.size / bounds.size.x * textureSize);
            for (int y = Mathf.FloorToInt(centreY - radius); y <= centreY + radius; y++)
            {
                for (int x = Mathf.FloorToInt(centreX - radius); x <= centreX + radius; x++)
                {
                    if ((x - centreX) * (x - centreX) + (y - centreY) * (y - centreY) <= radius * radius)
                    {
                        texture.SetPixel(x, y, color);
                    }
                }
            }

            texture.Apply();
            StampCount += stainMaskStamp ? 1 : 0;
        }
    }

    public class PaintManager : LanleTix.Singleton<PaintManager>
    {
        public void Paint(PaintInfoData paintInfo, ref RenderTexture temporaryTexture, bool stainMask)
        {
            Paint(paintInfo, 0f, ref temporaryTexture, stainMask);
        }

        /// <summary>
        /// Stamps the brush on the PaintData of the hit collider: the stain mask in the brush's
        /// colour, or the normal map in a colour that holds the rotation's direction.
        /// </summary>
        public void Paint(PaintInfoData paintInfo, float rotation, ref RenderTexture temporaryTexture, bool stainMask)
        {
            float radians = rotation * Mathf.Deg2Rad;
            Color color = stainMask
                ? paintInfo.Brush.color
                : new Color(Mathf.Sin(radians) * 0.5f + 0.5f, Mathf.Cos(radians) * 0.5f + 0.5f, 1f, 1f);
            paintInfo.Hit.collider.GetComponentInParent<PaintData>()?.Stamp(paintInfo, color, stainMask);
        }
    }
}
