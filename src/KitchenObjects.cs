/*
 * Kitchen stations whose click the rest of the program listens to: each raises its Clicked event
 * when clicked. The stations that the tutorials look up register with the object container.
 */
using System;
using UnityEngine;

namespace Sushi
{
    public abstract class RegisteredClickable : Clickable
    {
        public override void Awake()
        {
            base.Awake();
            Game.KitchenServices?.ObjectContainer?.RegisterObject(this);
        }

        protected virtual void OnDestroy()
        {
            Game.KitchenServices?.ObjectContainer?.UnRegisterObject(this);
        }
    }

    public class RiceCooker : RegisteredClickable
    {
        public event Action Clicked;

        public override void OnLeftClick() => Clicked?.Invoke();
    }

    public class RollingMat : RegisteredClickable
    {
        public event Action Clicked;

        public override void OnLeftClick() => Clicked?.Invoke();
    }

    public class SushiOke : Clickable
    {
        public static event Action Clicked;

        public override void OnLeftClick() => Clicked?.Invoke();
    }

    public class TamagoyakiPan : Clickable
    {
        public static event Action Clicked;

        public override void OnLeftClick() => Clicked?.Invoke();
    }

    public class FishCuttingBoard : Clickable
    {
        public static event Action Clicked;

        public override void OnLeftClick() => Clicked?.Invoke();
    }

    /// <summary>
    /// A knife; id is its product id.
    /// </summary>
    public class KnifeBetter : MovableTool
    {
        public static event Action<KnifeBetter> Clicked;

        public int id => AssetId;

        public override void OnLeftClick()
        {
            Clicked?.Invoke(this);
            base.OnLeftClick();
        }
    }

    /// <summary>
    /// A place where one kind of knife is used: a click while holding another knife reports the
    /// wrong context.
    /// </summary>
    public class SushiKnifeContextTrigger : RegisteredClickable
    {
        [SerializeField] private int knifeAssetId;

        public event Action<IMovable> TriedWrongContext;

        public override void OnLeftClick()
        {
            if (Player.Me.ActiveMovable is KnifeBetter knife && knife.AssetId != knifeAssetId)
            {
                TriedWrongContext?.Invoke(knife);
            }
        }
    }

    public enum ProductID
    {
        Rice = 6000,
        Wasabi = 6026,
        KnifeForMaki = 6300,
        SushiKnifeBetter = 6301,
    }
}

namespace CS.InteractableDoor
{
    /// <summary>
    /// The door of the delivery room; a click on it raises DoorClicked.
    /// </summary>
    public class InteractableDoorController : Sushi.RegisteredClickable
    {
        public event Action DoorClicked;

        public override void OnLeftClick() => DoorClicked?.Invoke();
    }
}
