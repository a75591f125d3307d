/*
 * Base of everything the player can point at in the kitchen. KitchenInput calls OnHover when the
 * pointer enters or leaves and OnLeftClick on a click. While shouldDisplayOnHover stays set, a
 * hovered clickable sends its info to the hover window after the given delay.
 */
using System.Collections;
using UnityEngine;

namespace Sushi
{
    public class Clickable : MonoBehaviour
    {
        protected bool shouldDisplayOnHover;

        public bool IsHovered { get; private set; }

        /// <summary>
        /// True while this object sits on, or is, the movable in the player's hand.
        /// </summary>
        public bool IsAttachedToMovableInHand
        {
            get
            {
                IMovable held = Player.Me != null ? Player.Me.ActiveMovable : null;
                for (Transform t = transform; held != null && t != null; t = t.parent)
                {
                    if (t == held.transform)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public virtual void Awake()
        {
        }

        public virtual void OnLeftClick()
        {
        }

        public virtual void OnHover(bool over, bool beforeClick, bool LookForRange = true)
        {
            IsHovered = over;
        }

        protected virtual void sendInfoToHoverWindow()
        {
        }

        protected IEnumerator DisplayOnHover(float delay)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            if (shouldDisplayOnHover)
            {
                sendInfoToHoverWindow();
            }
        }
    }

    /// <summary>
    /// Anything the player can pick up and carry.
    /// </summary>
    public interface IMovable
    {
        GameObject gameObject { get; }
        Transform transform { get; }
        int AssetId { get; }
    }

    /// <summary>
    /// The player's hand: what it holds, taken from wherever it was (a spawn point or a container).
    /// </summary>
    public class Player : LanleTix.Singleton<Player>
    {
        [SerializeField] private Transform hand;

        public IMovable ActiveMovable { get; private set; }
        public ProductPart ActivePart => ActiveMovable as ProductPart;
        public Container ActiveContainer => ActiveMovable as Container;
        public MovableTool ActiveTool => ActiveMovable as MovableTool;

        public void Take(IMovable movable)
        {
            Detach(movable);
            ActiveMovable = movable;
            movable.transform.SetParent(hand != null ? hand : transform, false);
            movable.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Empties the hand and returns what it held, now without a parent.
        /// </summary>
        public IMovable Release()
        {
            IMovable movable = ActiveMovable;
            ActiveMovable = null;
            if (movable != null && movable.gameObject != null)
            {
                movable.transform.SetParent(null, true);
            }

            return movable;
        }

        /// <summary>
        /// Frees a movable from the hand, a spawn point or a container before it goes elsewhere.
        /// </summary>
        public static void Detach(IMovable movable)
        {
            if (Me != null && Me.ActiveMovable == movable)
            {
                Me.Release();
            }

            SpawnPoint.FindHolding(movable)?.UnregisterMovable();
            if (movable is ProductPart part)
            {
                part.GetComponentInParent<ContainsTrigger>()?.Detach(part);
            }
        }
    }
}
