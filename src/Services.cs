/*
 * The program's base services: the game manager's state flags, the player's cash, the save
 * interfaces and the save manager's registry, the coroutine runner behind Game.Coroutines, and the
 * kitchen services (the object container and the kitchen input).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sushi
{
    [Flags]
    public enum GameState
    {
        None = 0,
        Sandbox = 1 << 0,
        SushiSandbox = 1 << 1,
    }

    public class GameManager : LanleTix.Singleton<GameManager>
    {
        public GameState State { get; set; }

        /// <summary>
        /// True once the start has brought the game up, false again at its end.
        /// </summary>
        public static bool DuringGame { get; set; }

        public bool IsSandboxMode => GameStateHasFlag(GameState.Sandbox) || GameStateHasFlag(GameState.SushiSandbox);

        public bool GameStateHasFlag(GameState flag) => (State & flag) == flag;
    }

    public class PlayerStats : LanleTix.Singleton<PlayerStats>
    {
        public enum CashType
        {
            DUMMY,
            PRODUCTS,
            DISHES,
        }

        [SerializeField] private float cash;

        public event Action<float, CashType> OnCashChanged;

        public float Cash => cash;

        public void ChangeCash(float amount, CashType cashType)
        {
            cash += amount;
            OnCashChanged?.Invoke(amount, cashType);
        }
    }

    /// <summary>
    /// A pack without a binary part need not write the members that only say so.
    /// </summary>
    public interface ISavePack
    {
        void AfterLoad();

        void BeforeSave()
        {
        }

        bool BinaryData(out int id, out byte[] data)
        {
            id = int.MinValue;
            data = null;
            return false;
        }

        void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }

    public interface ISaveable
    {
        bool SaveInDefaultSave { get; }
        int SavePriority { get; }
        ISavePack SaveYourself();
    }

    public class CoroutineRunner : MonoBehaviour
    {
        public Coroutine StartWaitForPredicate(Func<bool> predicate, Action action, float delay = 0f)
        {
            return StartCoroutine(WaitForPredicate(predicate, action, delay));
        }

        public Coroutine StartWaitForNextFrame(Action action)
        {
            return StartCoroutine(WaitForNextFrame(action));
        }

        public Coroutine StartWaitForSeconds(Action action, float seconds)
        {
            return StartCoroutine(WaitForSeconds(action, seconds));
        }

        public void StopAndClearCoroutine(ref Coroutine coroutine)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            coroutine = null;
        }

        private static IEnumerator WaitForPredicate(Func<bool> predicate, Action action, float delay)
        {
            if (!predicate())
            {
                yield return new WaitUntil(predicate);
            }

            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            action();
        }

        private static IEnumerator WaitForNextFrame(Action action)
        {
            yield return null;
            action();
        }

        private static IEnumerator WaitForSeconds(Action action, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }

    public class KitchenServices
    {
        public KitchenServices(ObjectContainers.ObjectContainer objectContainer, KitchenInput kitchenInput)
        {
            ObjectContainer = objectContainer;
            KitchenInput = kitchenInput;
        }

        public ObjectContainers.ObjectContainer ObjectContainer { get; }
        public KitchenInput KitchenInput { get; }
    }

    /// <summary>
    /// Points the player's pointer into the kitchen: each frame a ray from the main camera through
    /// the pointer finds the hovered clickable, which hears OnHover as the pointer enters and leaves
    /// it (the hover window showing what it leaves hides), and the left click input clicks it.
    /// Nothing is clicked while the phone is open.
    /// </summary>
    public class KitchenInput : MonoBehaviour
    {
        private const float RAYCAST_DISTANCE = 100f;

        public Clickable hoveredClickable;

        public Clickable CurrentHovered => hoveredClickable;

        private void Update()
        {
            LanleTix.RaycastHelpers.TryHitFromScreenPosition(Game.Input.PointerPosition, RAYCAST_DISTANCE,
                Physics.DefaultRaycastLayers, null, out Clickable hovered, out Vector3 _);
            if (hovered != hoveredClickable)
            {
                Clickable previous = hoveredClickable;
                hoveredClickable = hovered;
                if (previous != null)
                {
                    previous.OnHover(false, false);
                    if (CS.GUI.GUIKitchen.Me != null && CS.GUI.GUIKitchen.Me.hoverWindow.Source == (object) previous)
                    {
                        CS.GUI.GUIKitchen.Me.hoverWindow.Hide();
                    }
                }

                if (hovered != null)
                {
                    hovered.OnHover(true, false);
                }
            }

            bool phoneOpen = Baking.GUI.PhoneUI.PhoneController.Me != null && Baking.GUI.PhoneUI.PhoneController.Me.Active;
            if (hoveredClickable != null && !phoneOpen && Game.Input.LeftClick.GetButtonDown(true, string.Empty))
            {
                hoveredClickable.OnLeftClick();
            }
        }
    }
}

namespace ObjectContainers
{
    /// <summary>
    /// The kitchen's registry of its objects, found by type.
    /// </summary>
    public class ObjectContainer
    {
        private readonly List<object> objects = new List<object>();

        public void RegisterObject(object registered)
        {
            if (!objects.Contains(registered))
            {
                objects.Add(registered);
            }
        }

        public void UnRegisterObject(object registered)
        {
            objects.Remove(registered);
        }

        public T GetObject<T>() where T : class => GetObjects<T>(true).FirstOrDefault();

        /// <summary>
        /// Destroyed objects are never returned; inactive ones only when includeInactive is set.
        /// </summary>
        public List<T> GetObjects<T>(bool includeInactive) where T : class
        {
            return objects.OfType<T>()
                .Where(x => !(x is Component c) || (c != null && (includeInactive || c.gameObject.activeInHierarchy)))
                .ToList();
        }
    }
}

namespace Initialization
{
    public interface IInitializable
    {
        bool Initialized { get; }
        void Initialize(Action initialized);
        void Deinitialize();
    }

    /// <summary>
    /// Raised when a loaded save has been applied to the kitchen.
    /// </summary>
    public static class CookingSave
    {
        public static event Action SaveApplied;

        public static void RaiseSaveApplied()
        {
            SaveApplied?.Invoke();
        }
    }
}
