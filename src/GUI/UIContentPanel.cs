/*
 * A list in the interface: one element is made from the template under the parent for each data
 * item, reused on later updates, and filled by SetData; elements beyond the data are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi.GUI
{
    [Serializable]
    public abstract class UIContentPanel<TParent, TElement, TData> where TParent : MonoBehaviour where TElement : MonoBehaviour
    {
        [SerializeField] protected TParent parentBehaviour;
        [SerializeField] private TElement template;
        [SerializeField] private Transform parent;

        private readonly List<TElement> spawnedElements = new List<TElement>();
        private int displayedCount;

        public IReadOnlyList<TElement> DisplayedElements => spawnedElements.GetRange(0, displayedCount);

        public void UpdateView(IReadOnlyList<TData> data)
        {
            while (spawnedElements.Count < data.Count)
            {
                TElement element = UnityEngine.Object.Instantiate(template, parent);
                spawnedElements.Add(element);
                OnElementSpawned(element);
            }

            displayedCount = data.Count;
            for (int i = 0; i < spawnedElements.Count; i++)
            {
                spawnedElements[i].gameObject.SetActive(i < data.Count);
                if (i < data.Count)
                {
                    SetData(spawnedElements[i], data[i]);
                }
            }
        }

        protected virtual void OnElementSpawned(TElement uiElement)
        {
        }

        protected abstract void SetData(TElement uiElement, TData dataElement);
    }
}
