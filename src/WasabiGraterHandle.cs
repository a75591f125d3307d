/*
 * Moves the grater handle with the minigame input and passes its motion and progress on to
 * WasabiGraterProductVisuals. Each move sends old minus new position, so the texture scrolls
 * against the motion. Progress places the product visuals between the start and end local
 * positions and drives their animator.
 */
using UnityEngine;

namespace Sushi
{
    public class WasabiGraterHandle : MonoBehaviour
    {
        [SerializeField] private WasabiGraterProductVisuals productVisuals;
        [SerializeField] private Vector3 localStartPosition;
        [SerializeField] private Vector3 localEndPosition;
        
        public void Activate()
        {
            productVisuals.Activate();
        }
        
        public void Deactivate()
        {
            productVisuals.Deactivate();
        }

        public void ResetLocalPosition(Vector3 newLocalPosition)
        {
            transform.localPosition = newLocalPosition;
        }
        
        public void MoveToLocalPosition(Vector3 newLocalPosition)
        {
            Vector3 localPosition = transform.localPosition;
            transform.localPosition = newLocalPosition;
            // Delta is old minus new, so a move of +0.1 on x sends -0.1.
            productVisuals.AddPositionDelta(localPosition - newLocalPosition);
        }

        public void UpdateByProgress(float progress01)
        {
            // Example: progress 0.5 puts the product halfway between localStartPosition and
            // localEndPosition.
            productVisuals.transform.localPosition = Vector3.Lerp(localStartPosition, localEndPosition, progress01);
            
            productVisuals.UpdateVisualsByProgress(progress01);
        }
    }
}
