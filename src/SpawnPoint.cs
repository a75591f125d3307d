/*
 * A place that holds one movable: a click with a held movable puts it here unless the point is
 * locked or taken. ActionsManager moves movables onto spawn points for the machines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    public delegate void OnMoveEndCallback();

    public interface IOpenable
    {
        bool IsOpened { get; }
        void OpenClose(bool shouldOpen = true, Action onEnd = null);
    }

    public class SpawnPoint : Clickable
    {
        private static readonly List<SpawnPoint> SpawnPoints = new List<SpawnPoint>();

        public IMovable spawn;

        public event Action<IMovable> MovableRegistered;
        public event Action<IMovable> MovableUnregistered;

        public bool IsLocked { get; set; }

        public static SpawnPoint FindHolding(IMovable movable)
        {
            SpawnPoints.RemoveAll(x => x == null);
            return movable == null ? null : SpawnPoints.Find(x => x.spawn == movable);
        }

        public override void Awake()
        {
            base.Awake();
            SpawnPoints.Add(this);
        }

        public override void OnLeftClick()
        {
            if (!IsLocked && (spawn == null || spawn.gameObject == null) && Player.Me.ActiveMovable != null)
            {
                RegisterMovable(Player.Me.Release(), false, false);
            }
        }

        /// <summary>
        /// The movable is placed at this point, beside it in the hierarchy, so that hiding the point
        /// leaves it visible.
        /// </summary>
        public virtual void RegisterMovable(IMovable toRegister, bool copy, bool pay, bool playSound = true, bool fromSave = false)
        {
            Player.Detach(toRegister);
            spawn = toRegister;
            toRegister.transform.SetParent(transform.parent, true);
            toRegister.transform.position = transform.position;
            toRegister.transform.rotation = transform.rotation;
            MovableRegistered?.Invoke(toRegister);
        }

        public void UnregisterMovable()
        {
            IMovable movable = spawn;
            spawn = null;
            MovableUnregistered?.Invoke(movable);
        }
    }

    /// <summary>
    /// Moves movables for the machines: the movable leaves the hand, container or spawn point it
    /// was on and is registered at the target spawn point, then the callback runs.
    /// </summary>
    public class ActionsManager : LanleTix.Singleton<ActionsManager>
    {
        public void Pick(IMovable movable, OnMoveEndCallback callback, SpawnPoint target, bool copy, bool pay)
        {
            target.RegisterMovable(movable, copy, pay);
            callback?.Invoke();
        }
    }
}
