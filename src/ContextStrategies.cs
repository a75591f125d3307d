/*
 * What happens when one kitchen object is used on another: the strategy controller picks the first
 * strategy that fits a source and a destination (each marked by its ContextObjectData) and runs it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Marks a kitchen object as a source or destination of context strategies.
    /// </summary>
    public class ContextObjectData : MonoBehaviour
    {
        public Clickable Owner => GetComponent<Clickable>();
    }

    public interface IContextStrategy
    {
        bool CanExecute(ContextObjectData source, ContextObjectData destination);
        void Execute(ContextObjectData source, ContextObjectData destination);
    }

    public class ContextStrategyController : LanleTix.Singleton<ContextStrategyController>
    {
        private readonly List<IContextStrategy> strategies = new List<IContextStrategy>();

        public bool Execute(ContextObjectData source, ContextObjectData destination)
        {
            foreach (IContextStrategy strategy in strategies)
            {
                if (strategy.CanExecute(source, destination))
                {
                    strategy.Execute(source, destination);
                    return true;
                }
            }

            return false;
        }
    }

    public static class CollectWasabiStrategy
    {
        public static bool CanCollectWasabi(WasabiGrater grater, Container container)
        {
            return grater.CanCollectWasabi() && container != null;
        }
    }
}
