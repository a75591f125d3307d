/*
 * Shows the product being grated. Activate resets the texture offset and shows the root object.
 * AddPositionDelta scrolls a named texture on one renderer according to the movement.
 * UpdateVisualsByProgress sets an animator float. Deactivate hides the root, and the offset stays
 * until the next Activate.
 */
using UnityEngine;

namespace Sushi
{
    public class WasabiGraterProductVisuals : MonoBehaviour
    {
        [SerializeField] private GameObject visualsRoot;
        [SerializeField] private Renderer offsetToApplyRenderer;
        [SerializeField] private string offsetToApplyTextureName;
        [SerializeField] private float offsetSpeed;
        [SerializeField] private Animator animator;
        [SerializeField] private string gratingProgressPropertyName;
        
        private Vector2 currentOffset;
        
        public void AddPositionDelta(Vector3 positionDelta)
        {
            // x movement drives u and z drives v. Example: delta (0.1, 0, -0.2) with offsetSpeed 2
            // adds (0.2, -0.4).
            currentOffset += new Vector2(positionDelta.x, positionDelta.z) * offsetSpeed; 
            offsetToApplyRenderer.material.SetTextureOffset(offsetToApplyTextureName, currentOffset);
        }

        public void UpdateVisualsByProgress(float progress01)
        {
            animator.SetFloat(gratingProgressPropertyName, progress01);
        }

        public void Activate()
        {
            currentOffset = Vector2.zero;
            // The offset is reset and applied at once, so a new session never starts from the
            // previous scroll position.
            visualsRoot.gameObject.SetActive(true);
            offsetToApplyRenderer.material.SetTextureOffset(offsetToApplyTextureName, currentOffset);
        }
        
        public void Deactivate()
        {
            visualsRoot.gameObject.SetActive(false);
        }
    }
}
