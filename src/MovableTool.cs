/*
 * A tool the player can carry. A click with an empty hand picks it up, and one with a held movable
 * lets that act on it through the context strategies; every frame it may show its hints. It saves itself as a movable: where it stands and what it is, so that a load puts it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    public class MovableTool : Clickable, IMovable, ISaveable
    {
        public int assetId;

        public int AssetId => assetId;
        public bool SaveInDefaultSave => false;
        public int SavePriority => 0;

        public ISavePack SaveYourself() => SaveMovable();

        public virtual MovableSave SaveMovable() => new ToolSave().Set(this);

        public override void OnLeftClick()
        {
            IMovable held = Player.Me.ActiveMovable;
            if (held == null)
            {
                Player.Me.Take(this);
            }
            else if (held.gameObject.GetComponent<ContextObjectData>() is { } source && GetComponent<ContextObjectData>() is { } destination)
            {
                LanleTix.Singleton<ContextStrategyController>.Me.Execute(source, destination);
            }
        }

        protected virtual void TryDisplayHint()
        {
        }

        protected virtual void Update()
        {
            TryDisplayHint();
        }
    }

    /// <summary>
    /// The saved state of a movable: its type, asset id and place.
    /// </summary>
    [Serializable]
    public class MovableSave : ISavePack
    {
        public string typeName;
        public int assetId;
        public Vector3 position;
        public Quaternion rotation;

        public virtual MovableSave Set(IMovable movable)
        {
            typeName = movable.GetType().FullName;
            assetId = movable.AssetId;
            position = movable.transform.position;
            rotation = movable.transform.rotation;
            return this;
        }

        public virtual IMovable AfterLoadMovable()
        {
            throw new NotImplementedException("Loading movables is issue 16.");
        }

        public void AfterLoad() => AfterLoadMovable();

        public void BeforeSave()
        {
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            id = int.MinValue;
            data = null;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }

    [Serializable]
    public class ToolSave : MovableSave
    {
    }
}
