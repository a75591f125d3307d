/*
 * The slicing machine's start and empty buttons, the cursors they show, and how an error of the
 * machine picks the cursor that explains a refused start.
 */
using System;
using CS.GUI;
using Pizza.Sausage;
using UnityEngine;
using UnityEngine.Events;

namespace Sushi
{
    /// <summary>
    /// A button on a machine. On hover it shows the cursor that CanClick gives for its state; a
    /// click that CanClick allows (or any click without one) invokes onPush.
    /// </summary>
    public class PushButton : Clickable
    {
        public delegate bool CanClickHandler(out CustomCursor canClickCursor, out CustomCursor cantClickCursor);

        [SerializeField] private UnityEvent onPush = new UnityEvent();

        public CanClickHandler CanClick;

        public UnityEvent OnPush => onPush;
        public CustomCursor Cursor { get; private set; }

        public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
        {
            base.OnHover(over, beforeClick, LookForRange);
            Cursor = over ? GetCursor(out _) : CustomCursor.Default;
        }

        public override void OnLeftClick()
        {
            GetCursor(out bool canClick);
            if (canClick)
            {
                onPush.Invoke();
            }
        }

        private CustomCursor GetCursor(out bool canClick)
        {
            if (CanClick == null)
            {
                canClick = true;
                return CustomCursor.SwitchButton;
            }

            canClick = CanClick(out CustomCursor canClickCursor, out CustomCursor cantClickCursor);
            return canClick ? canClickCursor : cantClickCursor;
        }
    }

    public static class SushiPresentationUtils
    {
        /// <summary>
        /// A running machine shows the waiting cursor; any other refusal the forbidden one.
        /// </summary>
        public static CustomCursor GetCustomCursorForCuttingMachineError(CuttingMachineError error)
        {
            if (error == CuttingMachineError.None)
            {
                return CustomCursor.SwitchButton;
            }

            return (error & CuttingMachineError.AlreadyRunning) != 0 ? CustomCursor.Wait : CustomCursor.Forbidden;
        }
    }
}

namespace CS.GUI
{
    public enum CustomCursor
    {
        Default,
        SwitchButton,
        Wait,
        Forbidden,
    }
}

namespace Pizza
{
    [Flags]
    public enum CuttingMachineProductAddResult
    {
        Ok = 0,
        Unknown = 1 << 0,
        ProductNotValid = 1 << 1,
        DifferentProduct = 1 << 2,
        ContainerEmpty = 1 << 3,
        ContainerDifferentProduct = 1 << 4,
        ContainerProductNotValid = 1 << 5,
    }

    public enum BemarFillType
    {
        Solid,
        Liquid,
    }
}

namespace Pizza.Sausage
{
    [Flags]
    public enum CuttingMachineError
    {
        None = 0,
        AlreadyRunning = 1 << 0,
        NoProducts = 1 << 1,
        NoAttachedContainer = 1 << 2,
        AttachedContainerNotEmpty = 1 << 3,
    }
}

namespace Skills
{
    public abstract class Perk
    {
        public bool IsUnlock { get; set; }
    }

    /// <summary>
    /// Halves the run time of the kitchen's machines.
    /// </summary>
    public class InstantMachinesPizzaPerk : Perk
    {
    }

    /// <summary>
    /// The player's perks; a perk is found only once it is known to the skill system.
    /// </summary>
    public static class SkillSystem
    {
        private static readonly System.Collections.Generic.List<Perk> Perks = new System.Collections.Generic.List<Perk>();

        public static void Register(Perk perk) => Perks.Add(perk);

        public static void Clear() => Perks.Clear();

        public static bool TryGetPerkStatic<T>(out T perk) where T : Perk
        {
            perk = Perks.Find(x => x is T) as T;
            return perk != null;
        }
    }
}
