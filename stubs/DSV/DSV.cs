// Stand-in for the dynamic scroll view library (DSV, DSV.Defaults): one item per data element, no virtualisation.
using UnityEngine;

namespace DSV
{
	public interface IDSVDataSource
	{
		int Count { get; }
		object GetItem(int index);
	}

	public interface IDSVItemFactory
	{
		DSVItem CreateItem(Transform parent);
		void DestroyItem(DSVItem item) { if (item) UnityEngine.Object.Destroy(item.gameObject); }
	}

	public class DSVItem : MonoBehaviour
	{
		public int Index;
		public virtual void Fill(object data) { }
	}

	public class DynamicScrollView : MonoBehaviour
	{
		[SerializeField] Transform content;
		readonly List<DSVItem> items = new();
		IDSVDataSource source;
		IDSVItemFactory factory;
		public IReadOnlyList<DSVItem> Items => items;

		public void Init(IDSVDataSource source, IDSVItemFactory factory) { this.source = source; this.factory = factory; Refresh(); }

		public void Refresh()
		{
			if (source == null) return;
			while (items.Count < source.Count) items.Add(factory.CreateItem(content ? content : transform));
			while (items.Count > source.Count) { factory.DestroyItem(items[^1]); items.RemoveAt(items.Count - 1); }
			for (int i = 0; i < items.Count; i++) { items[i].Index = i; items[i].Fill(source.GetItem(i)); }
		}

		public bool Contains(GameObject go) => go && items.Any(i => i && go.transform.IsChildOf(i.transform));
	}
}

namespace DSV.Defaults
{
	public class DSVDefaultItemFactory : MonoBehaviour, IDSVItemFactory
	{
		[SerializeField] DSVItem template;
		public event Action<DSVItem> ItemCreated;

		public DSVItem CreateItem(Transform parent)
		{
			var item = Instantiate(template, parent);
			item.gameObject.SetActive(true);
			ItemCreated?.Invoke(item);
			return item;
		}

		public void DestroyItem(DSVItem item) { if (item) Destroy(item.gameObject); }
	}

	public class DSVDefaultDataSource<T> : IDSVDataSource
	{
		public List<T> List { get; } = new();
		public int Count => List.Count;
		public object GetItem(int index) => List[index];
	}
}
