/*
 * Scene singletons of the LanleTix utilities: components whose Me is the instance that woke last,
 * cleared when that object is destroyed.
 */
using UnityEngine;

namespace LanleTix
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T Me { get; private set; }

        protected virtual void Awake()
        {
            Me = (T) this;
        }

        protected virtual void OnDestroy()
        {
            if (Me == this)
            {
                Me = null;
            }
        }
    }

    /// <summary>
    /// A singleton of one scene only; it goes with its scene object.
    /// </summary>
    public abstract class TemporalSingleton<T> : Singleton<T> where T : TemporalSingleton<T>
    {
    }
}
