/*
 * A container the player can carry, holding product parts attached through its ContainsTrigger.
 * A click raises Clicked, then either puts the held part into it, lets a held movable act on it
 * through the context strategies, or, with an empty hand, picks it up. Plates and the tempura
 * container are kinds of it. It saves itself as a movable, so that a load puts it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProductsTransformation;
using UnityEngine;

namespace Sushi
{
    public class Container : Clickable, IMovable, ISaveable
    {
        public static event Action<Container> Clicked;

        public int id;
        [SerializeField] private SpawnPoint mainSpawnPoint;
        [SerializeField] private ContainsTrigger containsTrigger;

        public SpawnPoint MainSpawnPoint => mainSpawnPoint;
        public ContainsTrigger ContainsTrigger => containsTrigger;
        public List<ProductPart> Parts => containsTrigger.Parts;
        public PhysicsController PhysicsController => GetComponent<PhysicsController>();
        public int AssetId => id;
        public bool SaveInDefaultSave => false;
        /// <summary>
        /// Above the machines' 0, so that a load puts containers back before a machine resumes.
        /// </summary>
        public int SavePriority => 1;

        public ISavePack SaveYourself() => new ContainerSave().Set(this);

        /// <summary>
        /// A container made at run time gets its inside, its spawn point and its context data here.
        /// Every container registers to be saved.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            Game.SaveLoadManager.RegisterToSave(this);
            if (containsTrigger == null)
            {
                containsTrigger = gameObject.AddComponent<ContainsTrigger>();
            }

            if (mainSpawnPoint == null)
            {
                var spawnPointObject = new GameObject("MainSpawnPoint");
                spawnPointObject.transform.SetParent(transform, false);
                mainSpawnPoint = spawnPointObject.AddComponent<SpawnPoint>();
            }

            if (GetComponent<ContextObjectData>() == null)
            {
                gameObject.AddComponent<ContextObjectData>();
            }
        }

        public List<ProductPart> GetPartsThatCanBeChopped()
        {
            return Parts.Where(x => x.Sliceable != null).ToList();
        }

        public override void OnLeftClick()
        {
            RaiseClicked();
            IMovable held = Player.Me.ActiveMovable;
            if (held == null)
            {
                Player.Me.Take(this);
            }
            else if (held is ProductPart part)
            {
                Player.Me.Release();
                containsTrigger.Attach(part.PhysicsController, part.GetComponent<MovableBackup>(), null);
            }
            else if (held.gameObject.GetComponent<ContextObjectData>() is { } source && GetComponent<ContextObjectData>() is { } destination)
            {
                LanleTix.Singleton<ContextStrategyController>.Me.Execute(source, destination);
            }
        }

        protected void RaiseClicked()
        {
            Clicked?.Invoke(this);
        }
    }

    /// <summary>
    /// The inside of a container: what is attached to it sits under it and is listed in Parts.
    /// </summary>
    public class ContainsTrigger : MonoBehaviour
    {
        public List<ProductPart> Parts { get; } = new List<ProductPart>();

        public void Attach(PhysicsController physicsController, MovableBackup backup, Action onAttached)
        {
            var part = physicsController.GetComponent<ProductPart>();
            Player.Detach(part);
            Parts.Add(part);
            part.transform.SetParent(transform, false);
            part.transform.localPosition = Vector3.up * (0.02f * Parts.Count);
            onAttached?.Invoke();
        }

        public void Detach(ProductPart part)
        {
            if (Parts.Remove(part))
            {
                part.transform.SetParent(null, true);
            }
        }

        private void Update()
        {
            Parts.RemoveAll(x => x == null);
        }
    }

    public class SushiPlateContainer : Container
    {
    }

    public class TempuraContainer : Container
    {
        public new static event Action Clicked;

        public override void OnLeftClick()
        {
            Clicked?.Invoke();
            base.OnLeftClick();
        }
    }
}
