/*
 * Runs the grating minigame's per-input logic for the grater. Begin centres the brush and handle
 * in gratingAreaRect, resets progress and activates the handle. Each ProcessMinigameInput then
 * moves both by the input, clamped to the rect, and adds distance travelled × progressMultiplier
 * to CurrentProgress01, capped at 1. It also starts or stops the grating sound and passes progress
 * to the handle. End deactivates the handle and stops the sound but keeps the progress value.
 * Positions are local x–z, and the rect's y axis maps to local z.
 */
using System;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;

namespace Sushi
{
    [Serializable]
    public class WasabiGraterContextController : MonoBehaviour
    {
        #region Variables

        [UnityEngine.SerializeField] private WasabiGraterBrush brush;
        [UnityEngine.SerializeField] private WasabiGraterVisuals visuals;
        [UnityEngine.SerializeField] private WasabiGraterHandle graterHandle;
        [UnityEngine.SerializeField] private SpawnPoint productMoveSpawnPoint;
        /// <summary>
        /// Allowed area in this object's local x–z plane; rect y corresponds to local z.
        /// </summary>
        [UnityEngine.SerializeField] private Rect gratingAreaRect;
        [UnityEngine.SerializeField] private string gratingSound = "Sushi_WasabiGrating";
        /// <summary>
        /// Progress gained per unit of local distance travelled. Example: 0.05 moved with a
        /// multiplier of 2 adds 0.1.
        /// </summary>
        [UnityEngine.SerializeField] private float progressMultiplier;
        /// <summary>
        /// Movement per step at or below this value counts as idle and stops the sound.
        /// </summary>
        [UnityEngine.SerializeField] private double soundThreshold = 0.001f;
        private Vector3 previousLocalPosition;
        /// <summary>
        /// Positions from the last two input steps; UpdateProgress measures the distance between
        /// them.
        /// </summary>
        private Vector3 currentLocalPosition;

        #endregion

        #region Properties

        [CanBeNull]
        public SpawnPoint ProductMoveSpawnPoint => productMoveSpawnPoint;
        public float CurrentProgress01 { get; private set; }

        #endregion

        #region Public methods

        public void Begin()
        {
            CurrentProgress01 = 0.0f;
            // Every minigame starts from the rect centre, with rect y placed on local z.
            currentLocalPosition = new Vector3(gratingAreaRect.center.x, 0.0f, gratingAreaRect.center.y);
            
            brush.ResetLocalPosition(currentLocalPosition);
            graterHandle.ResetLocalPosition(currentLocalPosition);
            graterHandle.Activate();
            graterHandle.UpdateByProgress(CurrentProgress01);
        }

        public void ProcessMinigameInput(Vector2 input)
        {
            // Positions must update first so UpdateProgress measures this step's movement before
            // the handle shows the new progress.
            UpdatePositions(input);
            UpdateProgress();
            UpdateComponents();
        }

        private void UpdatePositions(Vector2 input)
        {
            Vector3 futureLocalPosition = GetNewLocalPosition(input);

            // Handle and brush both receive the clamped position before currentLocalPosition is
            // replaced.
            graterHandle.MoveToLocalPosition(futureLocalPosition);
            brush.MoveToLocalPosition(futureLocalPosition);

            this.previousLocalPosition = currentLocalPosition;
            this.currentLocalPosition = futureLocalPosition;
        }

        private Vector3 GetNewLocalPosition(Vector2 input)
        {
            // Input x drives local x and input y drives local z. Example: from (0,0,0), input
            // (0.3, 0.1) with rect x in -0.2..0.2 gives (0.2, 0, 0.1).
            Vector3 newPosition = currentLocalPosition + new Vector3(input.x, 0.0f, input.y);

            newPosition.x = Mathf.Clamp(
                newPosition.x,
                gratingAreaRect.min.x,
                gratingAreaRect.max.x);

            newPosition.z = Mathf.Clamp(
                newPosition.z,
                gratingAreaRect.min.y,
                gratingAreaRect.max.y);
            
            return newPosition; 
        }

        private void UpdateProgress()
        {
            // Uses the clamped movement, so pushing against an edge of the area adds no progress
            // and counts as idle.
            float deltaProgress = (currentLocalPosition - previousLocalPosition).magnitude;

            CurrentProgress01 = Mathf.Clamp01(CurrentProgress01 + deltaProgress * progressMultiplier);
           
            if (deltaProgress > soundThreshold)
            {
                // Checked so that continuous movement does not start a new copy of the sound on
                // every step.
                if (!MasterAudio.IsSoundGroupPlaying(gratingSound))
                {
                    MasterAudio.PlaySound(gratingSound);
                }
            }
            else
            {
                MasterAudio.StopAllOfSound(gratingSound);
            }
        }

        private void UpdateComponents()
        {
            graterHandle.UpdateByProgress(CurrentProgress01);
        }
        
        public void End()
        {
            graterHandle.Deactivate();
            MasterAudio.StopAllOfSound(gratingSound);
        }

        #endregion
        
        #region Debug

        private void OnDrawGizmosSelected()
        {
            Matrix4x4 gizmosMatrix = Gizmos.matrix;
            
            // Draws in local space so the box matches the clamping rect, then restores the
            // previous matrix.
            Gizmos.matrix = transform.localToWorldMatrix;

            Gizmos.DrawWireCube(new Vector3(gratingAreaRect.center.x, 0.0f, gratingAreaRect.center.y),
                new Vector3(gratingAreaRect.size.x, 0.0f, gratingAreaRect.size.y));
            
            Gizmos.matrix = gizmosMatrix;
        }
        
        #endregion
    }
}
