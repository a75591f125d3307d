/*
 * Turns the grater's movement during the minigame into paint stamps on the grater surface.
 * Distance is accumulated across moves, and once it reaches distanceBetweenPaints, stamps are
 * spread evenly along the latest segment. Each stamp places the brush mesh, ray casts straight
 * down onto the PaintData collider, paints through PaintManager, and then refreshes
 * WasabiGraterVisuals. WasabiGraterContextController calls ResetLocalPosition at Begin and
 * MoveToLocalPosition on every input step.
 */
using UnityEngine;
using LanleTix;

namespace Sushi
{
    public class WasabiGraterBrush : MonoBehaviour
    {
        [SerializeField] private GameObject brushMeshObject;
        [SerializeField] private BrushData brushData;
        [SerializeField] private float distanceBetweenPaints;
        [SerializeField] private WasabiGraterVisuals visuals;
        
        /// <summary>
        /// Leftover distance carried between calls, so stamp spacing stays even across many small
        /// moves.
        /// </summary>
        private float accumulatedDistance;
        
        public void ResetLocalPosition(Vector3 newLocalPosition)
        {
            brushMeshObject.transform.localPosition = newLocalPosition;
        }

        public void MoveToLocalPosition(Vector3 newLocalPosition)
        {
            // The segment starts where the brush mesh was last placed.
            Vector3 previousPosition = brushMeshObject.transform.localPosition;
            float distance = Vector3.Distance(previousPosition, newLocalPosition);
            
            accumulatedDistance += distance;
            brushMeshObject.transform.localPosition = newLocalPosition;

            if (accumulatedDistance >= distanceBetweenPaints)
            {
                PaintUsingCurrentPath(previousPosition, newLocalPosition);
            }
        }

        #region Paint

        private void PaintUsingCurrentPath(Vector3 previousPosition, Vector3 newPosition)
        {
            if (accumulatedDistance < distanceBetweenPaints)
            {
                return;
            }
            
            // Example: accumulated 0.25 with spacing 0.1 gives 2 stamps at t = 0.5 and t = 1.0,
            // leaving 0.05 for the next move.
            int paintCount = Mathf.FloorToInt(accumulatedDistance / distanceBetweenPaints);

            for (int i = 0; i < paintCount; i++)
            {
                float t = (i + 1) / (float) paintCount;
                
                Vector3 localPosition = Vector3.Lerp(previousPosition, newPosition, t);
                // The brush mesh faces along the stroke from the segment start to the stamp.
                Vector3 localDirection = localPosition - previousPosition;
                
                TryPaintOnVisuals(localPosition, Quaternion.LookRotation(localDirection, Vector3.up));
            }

            accumulatedDistance -= paintCount * distanceBetweenPaints;
        }

        private void TryPaintOnVisuals(Vector3 localPosition, Quaternion localDirection)
        {
            PaintData paintData = GetPaintData();
            
            brushMeshObject.transform.localPosition = localPosition;
            brushMeshObject.transform.localRotation = localDirection;
            
            // Cast from one unit above the brush mesh, pointing down; when the ray misses the
            // paint collider, nothing is painted for this stamp.
            Ray ray = new Ray(brushMeshObject.transform.position + Vector3.up, Vector3.down);

            if (paintData.Collider.Raycast(ray, out RaycastHit hitInfo, float.MaxValue) == false)
            {
                return;
            }

            // Temporary target sized like the painted mask; both Paint calls share it by
            // reference, and it is returned to the pool at the end.
            RenderTexture temporaryRenderTexture = RenderTexture.GetTemporary(visuals.PaintedMaskRenderTexture.descriptor);
            PaintInfoData drawInfo = GetPaintInfoData(paintData, hitInfo);

            Singleton<PaintManager>.Me.Paint(drawInfo, ref temporaryRenderTexture, true);
            float brushColliderRotation = brushMeshObject.transform.rotation.eulerAngles.y;
            // This second Paint call also receives the brush mesh's world y rotation, which
            // LookRotation set from the stroke direction.
            Singleton<PaintManager>.Me.Paint(drawInfo, brushColliderRotation, ref temporaryRenderTexture, false);
        
            visuals.UpdateMaterials();

            RenderTexture.ReleaseTemporary(temporaryRenderTexture);
        }
        
        private PaintData GetPaintData()
        {
            // Prefers the cloned PaintData when one exists, so painting goes to the clone rather
            // than the serialized asset.
            return visuals.PaintData.ClonedObject != null ? 
                visuals.PaintData.ClonedObject :
                visuals.PaintData;
        }

        private PaintInfoData GetPaintInfoData(PaintData paintData, RaycastHit hitInfo)
        {
            // Painting starts 0.1 above the hit point, points down, and uses this PaintData's Id
            // as the stain.
            Vector3 position = hitInfo.point + Vector3.up * 0.1f;

            return new PaintInfoData(hitInfo, brushData, position, Vector3.down,
                paintStain: paintData.Id);
        }

        #endregion
    }
}
