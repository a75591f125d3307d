/*
 * The kitchen's interface root: the hover window that shows what is pointed at, and the
 * world-space virtual cursor that minigames move over the kitchen. The cursor follows the
 * player's pointer in screen space, and its position is what ray casts go through.
 */
using System;
using UnityEngine;

namespace CS.GUI
{
    public class GUIKitchen : LanleTix.Singleton<GUIKitchen>
    {
        [SerializeField] private WorldSpaceVirtualCursor worldSpaceVirtualCursor;
        public float actualWidth = 1920f;
        public float referenceHeight = 1080f;
        public HoverWindow.HoverWindow hoverWindow;

        public WorldSpaceVirtualCursor WorldSpaceVirtualCursor => worldSpaceVirtualCursor;
    }

    public class WorldSpaceVirtualCursor : MonoBehaviour
    {
        private Func<Vector2> screenSizeGetter;

        public bool IsShown { get; private set; }

        public void Init(Camera targetCamera, Func<Vector2> screenSize, Transform bounds, bool useUnscaledTime)
        {
            screenSizeGetter = screenSize;
        }

        public void ResetToCenter()
        {
            Vector2 size = screenSizeGetter?.Invoke() ?? new Vector2(Screen.width, Screen.height);
            transform.position = new Vector3(size.x / 2f, size.y / 2f, 0f);
        }

        public void Show() => IsShown = true;

        public void Hide() => IsShown = false;

        private void Update()
        {
            if (IsShown)
            {
                transform.position = Sushi.Game.Input.PointerPosition;
            }
        }
    }
}

namespace CS.GUI.HoverWindow
{
    /// <summary>
    /// Shows the name of what the pointer rests on.
    /// </summary>
    public class HoverWindow : MonoBehaviour
    {
        public object Source { get; private set; }

        public void Show(object source)
        {
            Source = source;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            Source = null;
            gameObject.SetActive(false);
        }
    }
}
