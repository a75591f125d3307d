/*
 * A tool the player can carry. A click with an empty hand picks it up, and one with a held movable
 * lets that act on it through the context strategies; every frame it may show its hints. It saves
 * itself as a movable: where it stands and what it is, so that a load puts it back, with a painted
 * surface on it as binary data. Containers save themselves as movables too, with their parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProductsTransformation;
using UnityEngine;
using Object = UnityEngine.Object;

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
    /// The saved state of a movable: its type, asset id and place, and the spawn point that held it
    /// (its path in the scene, empty when none did).
    /// </summary>
    [Serializable]
    public class MovableSave : ISavePack
    {
        public string typeName;
        public int assetId;
        public Vector3 position;
        public Quaternion rotation;
        public string spawnPoint;

        protected virtual ObjectType Kind => ObjectType.Product;

        public virtual MovableSave Set(IMovable movable)
        {
            typeName = movable.GetType().FullName;
            assetId = movable.AssetId;
            position = movable.transform.position;
            rotation = movable.transform.rotation;
            spawnPoint = SpawnPoint.FindHolding(movable) is { } holder ? PathOf(holder.transform) : string.Empty;
            return this;
        }

        /// <summary>
        /// Puts the movable back where it was: the scene's own one of its type and asset id that
        /// this load has not put back yet, else a new one made from its asset id. One saved on a
        /// spawn point is registered there again.
        /// </summary>
        public virtual IMovable AfterLoadMovable()
        {
            IMovable movable = Object.FindObjectsOfType<Clickable>().OfType<IMovable>()
                .FirstOrDefault(x => x.GetType().FullName == typeName && x.AssetId == assetId && !Game.SaveLoadManager.PutBack.Contains(x));
            if (movable == null)
            {
                ProductTransformator.TryCreateObject(Kind, assetId, position, rotation, x => movable = (IMovable) x);
            }

            Game.SaveLoadManager.PutBack.Add(movable);
            Player.Detach(movable);
            movable.transform.SetPositionAndRotation(position, rotation);
            Object.FindObjectsOfType<SpawnPoint>().FirstOrDefault(x => PathOf(x.transform) == spawnPoint)?.RegisterMovable(movable, false, false, false, true);
            return movable;
        }

        public void AfterLoad() => AfterLoadMovable();

        public virtual bool BinaryData(out int id, out byte[] data)
        {
            id = int.MinValue;
            data = null;
            return false;
        }

        public virtual void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }

        private static string PathOf(Transform transform) => transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }

    /// <summary>
    /// A tool's save: a painted surface on it goes with it as a binary payload under the paint's id.
    /// </summary>
    [Serializable]
    public class ToolSave : MovableSave
    {
        public int paintId = int.MinValue;
        [NonSerialized] private byte[] paint;

        protected override ObjectType Kind => ObjectType.Tool;

        public override MovableSave Set(IMovable movable)
        {
            if (movable.gameObject.GetComponentInChildren<PaintData>() is { } paintData)
            {
                paintId = paintData.Id;
                paint = paintData.StainsData;
            }

            return base.Set(movable);
        }

        public override IMovable AfterLoadMovable()
        {
            IMovable tool = base.AfterLoadMovable();
            if (paint != null)
            {
                tool.gameObject.GetComponentInChildren<PaintData>().LoadStains(paint);
            }

            return tool;
        }

        public override bool BinaryData(out int id, out byte[] data)
        {
            id = paintId;
            data = paint;
            return paint != null;
        }

        public override void DeserializeBinary(Dictionary<int, byte[]> data)
        {
            data.TryGetValue(paintId, out paint);
        }
    }

    /// <summary>
    /// A container's save: one that the scene lacks is made again from its asset id. Its parts go
    /// with it, each as its stats and its serialized fields (a sushi piece's recipe type and
    /// ingredients too), and are made again from their product ids into it.
    /// </summary>
    [Serializable]
    public class ContainerSave : MovableSave
    {
        public List<ProductPartStats> parts = new List<ProductPartStats>();
        public List<string> partFields = new List<string>();

        protected override ObjectType Kind => ObjectType.Container;

        public override MovableSave Set(IMovable movable)
        {
            foreach (ProductPart part in ((Container) movable).Parts)
            {
                parts.Add(part.stats);
                partFields.Add(JsonUtility.ToJson(part));
            }

            return base.Set(movable);
        }

        public override IMovable AfterLoadMovable()
        {
            var container = (Container) base.AfterLoadMovable();
            for (int i = 0; i < parts.Count; i++)
            {
                string fields = partFields[i];
                ProductTransformator.TryCreateObject(ObjectType.Product, parts[i].productID, container.MainSpawnPoint, part =>
                {
                    JsonUtility.FromJsonOverwrite(fields, part);
                    container.ContainsTrigger.Attach(part.GetComponent<PhysicsController>(), part.GetComponent<MovableBackup>(), null);
                });
            }

            return container;
        }
    }
}
