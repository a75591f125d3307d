// Stand-in for the Unity engine: the Transform hierarchy (TRS through the parent chain) and RectTransform.

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
	internal Transform m_Parent;
	internal readonly List<Transform> children = new();
	[SerializeField] Vector3 m_LocalPosition;
	[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
	[SerializeField] Vector3 m_LocalScale = Vector3.one;

	internal Transform() { }

	public Transform parent { get => m_Parent; set => SetParent(value); }
	public int childCount => children.Count;
	public Transform GetChild(int index) => children[index];
	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	public bool IsChildOf(Transform parent)
	{
		for (var t = this; t != null; t = t.m_Parent) if (t == parent) return true;
		return false;
	}

	// Activation changes that follow send OnEnable/OnDisable, as in Unity.
	public void SetParent(Transform parent, bool worldPositionStays = true)
	{
		if (parent == m_Parent) return;
		if (parent != null && parent.IsChildOf(this)) { Debug.LogError("Cannot parent a transform to its own child."); return; }
		Vector3 wp = position, ws = lossyScale;
		Quaternion wr = rotation;
		bool was = m_GO.activeInHierarchy;
		m_Parent?.children.Remove(this);
		m_Parent = parent;
		parent?.children.Add(this);
		if (worldPositionStays)
		{
			position = wp;
			rotation = wr;
			m_LocalScale = Div(ws, parent == null ? Vector3.one : parent.lossyScale);
		}
		EngineHost.ActivationChanged(m_GO, was);
	}

	static Vector3 Div(Vector3 a, Vector3 b) => new(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

	public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
	public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
	public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
	public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
	public Vector3 position
	{
		get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
		set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
	}
	public Quaternion rotation
	{
		get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
		set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
	public Vector3 up => rotation * Vector3.up;
	public Vector3 forward => rotation * Vector3.forward;
	public Vector3 right => rotation * Vector3.right;
	public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

	public Vector3 TransformPoint(Vector3 p)
	{
		var w = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
		return m_Parent == null ? w : m_Parent.TransformPoint(w);
	}
	public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
	public Vector3 InverseTransformPoint(Vector3 p) =>
		Div(Quaternion.Inverse(m_LocalRotation) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - m_LocalPosition), m_LocalScale);
	public Vector3 TransformDirection(Vector3 d) => rotation * d;
	public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

	public Matrix4x4 localToWorldMatrix
	{
		get
		{
			var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
			return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
		}
	}
	public Matrix4x4 worldToLocalMatrix
	{
		get
		{
			var m = Matrix4x4.Scale(Div(Vector3.one, m_LocalScale)) * Matrix4x4.Rotate(Quaternion.Inverse(m_LocalRotation)) * Matrix4x4.Translate(-m_LocalPosition);
			return m_Parent == null ? m : m * m_Parent.worldToLocalMatrix;
		}
	}

	public void LookAt(Vector3 worldPosition)
	{
		var f = worldPosition - position;
		if (f != Vector3.zero) rotation = Quaternion.LookRotation(f);
	}
	public void LookAt(Transform target) => LookAt(target.position);
}

// rect = (-w * pivot.x, -h * pivot.y, w, h) with (w, h) = sizeDelta; anchoredPosition is localPosition's x, y.
public sealed class RectTransform : Transform
{
	public enum Axis { Horizontal, Vertical }
	[SerializeField] Vector2 m_SizeDelta = new(100, 100), m_Pivot = new(0.5f, 0.5f);
	internal RectTransform() { }
	public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
	public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
	public Vector2 anchoredPosition { get => localPosition; set => localPosition = new(value.x, value.y, localPosition.z); }
	public Rect rect => new(-m_SizeDelta.x * m_Pivot.x, -m_SizeDelta.y * m_Pivot.y, m_SizeDelta.x, m_SizeDelta.y);
	/// <summary>
	/// Writes sizeDelta directly because this stub has no anchors; in Unity the size is measured
	/// against the anchors, so sizeDelta equals the size only when that axis's anchors coincide.
	/// </summary>
	public void SetSizeWithCurrentAnchors(Axis axis, float size) => m_SizeDelta[(int)axis] = size;
}

[Flags]
public enum DrivenTransformProperties
{
	None = 0, All = -1, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPositionZ = 8, Rotation = 16, ScaleX = 32, ScaleY = 64,
	ScaleZ = 128, AnchorMinX = 256, AnchorMinY = 512, AnchorMaxX = 1024, AnchorMaxY = 2048, SizeDeltaX = 4096, SizeDeltaY = 8192,
	PivotX = 16384, PivotY = 32768
}

public struct DrivenRectTransformTracker
{
	/// <summary>
	/// Add and Clear do nothing here; Unity's tracker records the driven properties so the Editor
	/// shows them as driven.
	/// </summary>
	public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
	public void Clear() { }
}
