/*
 * Creates kitchen objects by product id: a new object of the part class that the product group
 * names, with its stats, physics, collider and backup, at the given place. The callback receives it.
 */
using System;
using Sushi;
using UnityEngine;

namespace ProductsTransformation
{
    public enum ObjectType
    {
        Product,
        Container,
        Tool,
    }

    /// <summary>
    /// Remembers where a movable was created, so that it can be put back.
    /// </summary>
    public class MovableBackup : MonoBehaviour
    {
        public Vector3 createdPosition;
        public Quaternion createdRotation;
    }

    public static class ProductTransformator
    {
        public static bool TryCreateObject(ObjectType type, int id, SpawnPoint spawnPoint, Action<Clickable> onCreated)
        {
            return TryCreateObject(type, id, spawnPoint.transform.position, spawnPoint.transform.rotation, onCreated);
        }

        public static bool TryCreateObject(ObjectType type, int id, Vector3 position, Quaternion rotation, Action<Clickable> onCreated)
        {
            ProductGroup group = LanleTix.TemporalSingleton<ProductsManager>.Me.GetProductGroup(id);
            Type componentType = group == null ? null : typeof(Clickable).Assembly.GetType("Sushi." + group.partType);
            if (componentType == null)
            {
                return false;
            }

            var createdObject = new GameObject(group.NameLocId);
            createdObject.transform.SetPositionAndRotation(position, rotation);
            createdObject.AddComponent<Rigidbody>();
            createdObject.AddComponent<PhysicsController>();
            // A container's collider is wide and flat, so that it can still be clicked around the parts on it.
            createdObject.AddComponent<BoxCollider>().size = type == ObjectType.Container ? new Vector3(0.4f, 0.05f, 0.4f) : Vector3.one * 0.1f;
            createdObject.AddComponent<MovableBackup>().createdPosition = position;
            createdObject.GetComponent<MovableBackup>().createdRotation = rotation;
            createdObject.AddComponent<ContextObjectData>();
            if (group.sliceable)
            {
                createdObject.AddComponent<Sliceable>();
            }

            var clickable = (Clickable) createdObject.AddComponent(componentType);
            switch (clickable)
            {
                case ProductPart part:
                    part.stats.productID = id;
                    part.stats.quantity = group.quantity;
                    break;
                case Container container:
                    container.id = id;
                    break;
                case MovableTool tool:
                    tool.assetId = id;
                    break;
            }

            onCreated?.Invoke(clickable);
            return true;
        }
    }
}
