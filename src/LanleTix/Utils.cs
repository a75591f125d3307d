/*
 * Small LanleTix helpers: an assertion that reports through the engine log, the serializable
 * key/value pair used by inspector lists, the read-only inspector marker, and extension methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanleTix
{
    public static class Utils
    {
        public static void Assert(bool condition, string message = "Assertion failed")
        {
            if (!condition)
            {
                Debug.LogError(message);
            }
        }
    }

    [Serializable]
    public class SerializablePair<TKey, TValue>
    {
        [SerializeField] private TKey key;
        [SerializeField] private TValue value;

        public TKey Key => key;
        public TValue Value => value;
    }

    public class ReadOnlyAttribute : PropertyAttribute
    {
    }

    public static class Extensions
    {
        public static bool TryGetComponent<T>(Component component, out T result)
        {
            result = component.GetComponent<T>();
            return result != null && !(result is UnityEngine.Object o && o == null);
        }

        public static T Last<T>(this List<T> list) => list[list.Count - 1];

        public static Vector3 With(this Vector3 vector, float? x = null, float? y = null, float? z = null)
        {
            return new Vector3(x ?? vector.x, y ?? vector.y, z ?? vector.z);
        }

        /// <summary>
        /// A random element among those matching the predicate, or default when none does.
        /// </summary>
        public static T RandomElement<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var matching = source.Where(predicate).ToList();
            return matching.Count == 0 ? default : matching[UnityEngine.Random.Range(0, matching.Count)];
        }

        /// <summary>
        /// Inserts after every element that does not compare greater, so equal elements keep their
        /// insertion order.
        /// </summary>
        public static void SortedInsert<T>(this List<T> list, T item, Comparison<T> comparison)
        {
            int index = list.Count;
            while (index > 0 && comparison(list[index - 1], item) > 0)
            {
                index--;
            }

            list.Insert(index, item);
        }
    }

    public static class RaycastHelpers
    {
        /// <summary>
        /// Casts from the main camera through a screen position and returns the first T found on
        /// the hit collider or its parents; a hit on the ignored object counts as a miss.
        /// </summary>
        public static bool TryHitFromScreenPosition<T>(Vector3 screenPosition, float distance, int layerMask,
            GameObject ignore, out T result, out Vector3 hitPoint) where T : class
        {
            result = null;
            hitPoint = Vector3.zero;
            Camera camera = Camera.main;
            if (camera == null || !Physics.Raycast(camera.ScreenPointToRay(screenPosition), out RaycastHit hit, distance, layerMask))
            {
                return false;
            }

            if (ignore != null && hit.collider.gameObject == ignore)
            {
                return false;
            }

            hitPoint = hit.point;
            result = hit.collider.GetComponentInParent<T>();
            return result != null;
        }
    }
}
