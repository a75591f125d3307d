// Stand-in for Unity's UI packages: UnityEvents, the EventSystem, uGUI widgets that hold their state, layout rebuilds.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable] public abstract class UnityEventBase { }

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		/// <summary>
		/// Holds only runtime listeners; Unity's UnityEvent also invokes persistent listeners set
		/// in the Inspector.
		/// </summary>
		readonly List<UnityAction> calls = new();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class BaseEventData(EventSystem eventSystem)
	{
		internal readonly EventSystem system = eventSystem;
	}

	public class PointerEventData(EventSystem eventSystem) : BaseEventData(eventSystem)
	{
		public Vector2 position { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public class EventSystem : UIBehaviour
	{
		// set when an EventSystem is enabled
		public static EventSystem current { get; set; }
		GameObject selected;
		public bool alreadySelecting { get; private set; }
		public GameObject currentSelectedGameObject => selected ? selected : null;

		protected override void OnEnable() { base.OnEnable(); current = this; }
		protected override void OnDisable() { if (current == this) current = null; base.OnDisable(); }

		public void SetSelectedGameObject(GameObject selected)
		{
			// A nested call during a selection returns silently here; Unity logs an error before
			// returning.
			if (alreadySelecting || selected == this.selected) return;
			alreadySelecting = true;
			var prev = this.selected;
			this.selected = selected;
			var data = new BaseEventData(this);
			try
			{
				foreach (var h in Handlers<IDeselectHandler>(prev)) h.OnDeselect(data);
				foreach (var h in Handlers<ISelectHandler>(selected)) h.OnSelect(data);
			}
			finally { alreadySelecting = false; }
		}

		static IEnumerable<T> Handlers<T>(GameObject go) => go ? go.GetComponents<T>().Where(h => h is not Behaviour b || b.isActiveAndEnabled) : Enumerable.Empty<T>();
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		/// <summary>
		/// Only stores the color; in Unity a changed color also marks the graphic's vertices dirty
		/// for redraw.
		/// </summary>
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value; }
	}

	// DoStateTransition is called when the state changes, and (instant) on enable.
	public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
	{
		protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }
		[SerializeField] bool m_Interactable = true;
		bool inside, down, hasSelection;
		SelectionState last;

		public bool interactable
		{
			get => m_Interactable;
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				if (!value && EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
				Evaluate();
			}
		}
		public virtual bool IsInteractable() => m_Interactable;
		protected SelectionState currentSelectionState => !IsInteractable() ? SelectionState.Disabled : down ? SelectionState.Pressed
			: hasSelection ? SelectionState.Selected : inside ? SelectionState.Highlighted : SelectionState.Normal;
		/// <summary>
		/// Empty here, so states are tracked but nothing changes on screen; Unity's version applies
		/// the color tint, sprite swap or animation transition.
		/// </summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant) { }

		void Evaluate()
		{
			if (currentSelectionState == last) return;
			last = currentSelectionState;
			DoStateTransition(last, false);
		}

		protected override void OnEnable() { base.OnEnable(); DoStateTransition(last = currentSelectionState, true); }
		protected override void OnDisable() { inside = down = hasSelection = false; last = currentSelectionState; base.OnDisable(); }
		public virtual void OnPointerEnter(PointerEventData eventData) { inside = true; Evaluate(); }
		public virtual void OnPointerExit(PointerEventData eventData) { inside = false; Evaluate(); }
		/// <summary>
		/// Any pointer button presses here and nothing gets selected; Unity reacts only to the left
		/// button and also selects the object when it is interactable with navigation on.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { down = true; Evaluate(); }
		public virtual void OnPointerUp(PointerEventData eventData) { down = false; Evaluate(); }
		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; Evaluate(); }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; Evaluate(); }
		public virtual void Select() { if (EventSystem.current && !EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
		/// <summary>
		/// Any pointer button clicks here; Unity's Button ignores all but the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) => Press();
		// Host helper: a click.
		public void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] SliderEvent m_OnValueChanged = new();
		public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, false); } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, false); } }
		public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, false); } }
		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public float value { get => m_Value; set => Set(value, true); }
		public void SetValueWithoutNotify(float input) => Set(input, false);
		void Set(float v, bool notify)
		{
			v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (notify) m_OnValueChanged.Invoke(v);
		}
	}

	public interface ILayoutElement
	{
		float minWidth { get; }
		float preferredWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
	}
	public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
	public interface ILayoutGroup : ILayoutController { }
	public interface ILayoutSelfController : ILayoutController { }

	public class LayoutElement : UIBehaviour, ILayoutElement
	{
		[SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1;
		public float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
		public float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
		public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
		public float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
	}

	public static class LayoutUtility
	{
		public static float GetPreferredWidth(RectTransform rect) => Preferred(rect, 0);
		public static float GetPreferredHeight(RectTransform rect) => Preferred(rect, 1);
		// the largest max(min, preferred) of the enabled layout elements, else the rect's size
		static float Preferred(RectTransform rect, int axis)
		{
			// Unity chooses among layout elements by layoutPriority and defaults to 0 when none
			// sets a size; this stub takes the largest value.
			float best = rect.GetComponents<ILayoutElement>().Where(e => e is not Behaviour b || b.isActiveAndEnabled)
				.Select(e => axis == 0 ? Math.Max(e.minWidth, e.preferredWidth) : Math.Max(e.minHeight, e.preferredHeight)).DefaultIfEmpty(-1).Max();
			return best >= 0 ? best : rect.rect.size[axis];
		}
	}

	// Queued rebuilds run at the end of EngineHost.Step.
	public static class LayoutRebuilder
	{
		static readonly List<RectTransform> queue = new();
		public static void MarkLayoutForRebuild(RectTransform rect) { if (rect && !queue.Contains(rect)) queue.Add(rect); }
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			// Runs only the root's own controllers; Unity's rebuild also computes layout input and
			// lays out children down the hierarchy.
			var cs = layoutRoot.GetComponents<ILayoutController>().Where(c => c is not Behaviour b || b.isActiveAndEnabled).ToArray();
			foreach (var c in cs) c.SetLayoutHorizontal();
			foreach (var c in cs) c.SetLayoutVertical();
		}
		internal static void Process(bool run = true)
		{
			var list = queue.ToArray();
			queue.Clear();
			if (run) foreach (var r in list) if (r) ForceRebuildLayoutImmediate(r);
		}
	}
}
