/*
 * Shows and hides the world-space virtual cursor held by GUIKitchen and ray casts from its screen
 * position to find the Clickable beneath it. Callers Show the cursor, call UpdateTarget on each
 * step, then read the result with TryGetTarget or TryGetTargetComponent. Hide also clears the
 * stored target, so a stale result is never returned afterwards. The ray uses the "IngredientArea"
 * layer unless SetLayerMask was called; after that the override stays in force for the rest of
 * this instance's life.
 */
using CS.GUI;
using JetBrains.Annotations;
using UnityEngine;
using LanleTix;

namespace Sushi
{
    /// <summary>
    ///     Helper class for virtual cursor raycasting functionality.
    /// </summary>
    public class VirtualCursorSelector
    {
        #region Constants

        /// <summary>
        /// Passed as the maximum distance of the ray cast in UpdateTarget.
        /// </summary>
        private const int RAYCAST_DISTANCE = 10;

        #endregion

        #region Properties

        public bool IsShown =>
            GUIKitchen.Me.WorldSpaceVirtualCursor.IsShown;

        #endregion

        #region Variables

        /// <summary>
        ///     Currently hovered clickable based on position of virtual cursor.
        /// </summary>
        private Clickable highlightedObject;
        /// <summary>
        ///     Currently highlighted clickable based on position of virtual cursor.
        /// </summary>
        private Clickable currentTarget;

        /// <summary>
        ///     Adds possibility to override layer mask which is used to raycast.
        /// </summary>
        private bool layerMaskOverriden;
        /// <summary>
        /// Read only while layerMaskOverriden is true, so a default LayerMask value here never
        /// masks everything out by accident.
        /// </summary>
        private LayerMask layerMaskOverride;

        #endregion

        #region Public methods

        /// <summary>
        /// Sets new layer mask. This layer mask will be used to raycast.
        /// </summary>
        /// <param name="layerMask"></param>
        public void SetLayerMask(LayerMask layerMask)
        {
            layerMaskOverride = layerMask;
            layerMaskOverriden = true;
        }      
        
        /// <summary>
        /// Raycasts and sets highlighted clickable based on virtual cursor position.
        /// </summary>
        public void UpdateTarget()
        {
            // Example: after SetLayerMask(m) every later call casts against m; before it, only
            // against the "IngredientArea" layer.
            var layerMask = layerMaskOverriden
                ? (int) layerMaskOverride
                : LayerMask.GetMask("IngredientArea");

            // currentTarget is the out argument, so every call replaces the previous target with
            // whatever the helper returns, hit or miss.
            RaycastHelpers.TryHitFromScreenPosition<Clickable>(
                GUIKitchen.Me.WorldSpaceVirtualCursor.transform.position,
                RAYCAST_DISTANCE,
                layerMask,
                null,
                out currentTarget,
                out Vector3 _);
        }

        /// <summary>
        /// Resets target.
        /// </summary>
        public void Clear()
        {
            currentTarget = null;
        }

        /// <summary>
        ///     Displays world space virtual cursor.
        /// </summary>
        public void Show()
        {
            WorldSpaceVirtualCursor worldSpaceVirtualCursor = GUIKitchen.Me.WorldSpaceVirtualCursor;
            // Passes a callback built from actualWidth and referenceHeight rather than fixed
            // numbers; the other arguments are left null and false.
            worldSpaceVirtualCursor.Init(null, () => new Vector2(GUIKitchen.Me.actualWidth, GUIKitchen.Me.referenceHeight), null, false);
            // Recentred on every Show, so the cursor never resumes from where it was last hidden.
            worldSpaceVirtualCursor.ResetToCenter();

            worldSpaceVirtualCursor.Show();
        }

        /// <summary>
        ///     Hides virtual cursor and clears the current target.
        /// </summary>
        public void Hide()
        {
            GUIKitchen.Me.WorldSpaceVirtualCursor.Hide();
            Clear();
        }

        /// <summary>
        ///     Method for getting hovered target, if it exists.
        /// </summary>
        public bool TryGetTarget<T>([CanBeNull] out T target) where T : Clickable
        {
            // Fails both when nothing is targeted and when the target is a different Clickable
            // subtype; target is then null.
            if (currentTarget is T typedTarget == false)
            {
                target = null;
                return false;
            }

            target = typedTarget;
            return true;
        }
        
        /// <summary>
        /// Unlike TryGetTarget, T may be any component type found on the targeted object; with no
        /// target it returns false and default.
        /// </summary>
        public bool TryGetTargetComponent<T>([CanBeNull] out T targetComponent)
        {
            if (currentTarget != null)
            {
                return Extensions.TryGetComponent(currentTarget, out targetComponent);
            }

            targetComponent = default;
            return false;
        }

        #endregion
    }
}
