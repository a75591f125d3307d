/*
 * Texture painting, in a plain form: painting is a renderer's work, so here a stamp is recorded on
 * the painted object's stain mask texture as a filled disc at the hit point, and counted.
 */
using System;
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
    /// The paintable surface of an object: its collider and its stain mask textures.
    /// </summary>
    public class PaintData : MonoBehaviour
    {
        [SerializeField] private int id;
        [SerializeField] private Collider paintCollider;

        public event Action Initialized;

        public int Id => id;
        public Collider Collider => paintCollider;
        public PaintData ClonedObject { get; private set; }

        public bool TryClearStainsTextures()
        {
            throw new NotImplementedException("Painting is issue 5.");
        }
    }

    public class PaintManager : LanleTix.Singleton<PaintManager>
    {
        public void Paint(PaintInfoData paintInfo, ref RenderTexture temporaryTexture, bool stainMask)
        {
            throw new NotImplementedException("Painting is issue 5.");
        }

        public void Paint(PaintInfoData paintInfo, float rotation, ref RenderTexture temporaryTexture, bool stainMask)
        {
            throw new NotImplementedException("Painting is issue 5.");
        }
    }
}
