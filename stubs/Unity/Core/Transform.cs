// Stand-in for Unity's engine: Transform and RectTransform (hierarchy, local/world space, anchors).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Position, rotation and scale of an object, and its place in the hierarchy.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();

		internal Transform() { }

		/// <summary>Local position as the engine stores it (RectTransform derives it from its anchors).</summary>
		internal virtual Vector3 LP { get { return m_localPosition; } set { m_localPosition = value; } }

		public Vector3 localPosition { get { return LP; } set { LP = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value.normalized; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 position
		{
			get { return m_parent == null ? LP : m_parent.TransformPoint(LP); }
			set { LP = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = (m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value).normalized; }
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		// ---- hierarchy ----
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];
		/// <summary>
		/// This enumerates a copy of the child list, so reparenting during a foreach does not
		/// change what is visited. Unity's enumerator instead walks the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineLoop.RefreshTree(m_gameObject);
		}

		/// <summary>Re-links the hierarchy without touching local values or activation.</summary>
		internal void SetParentRaw(Transform p)
		{
			if (m_parent == p) return;
			if (m_parent != null)
			{
				if (p == null) m_gameObject.m_scene = root.m_gameObject.m_scene;
				m_parent.m_children.Remove(this);
			}
			m_parent = p;
			p?.m_children.Add(this);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.m_children.FirstOrDefault(c => c.m_gameObject.m_name == part);
				if (t == null) return null;
			}
			return t;
		}

		// ---- space conversion ----
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = LP + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? r : m_parent.TransformPoint(r);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 l = m_parent == null ? w : m_parent.InverseTransformPoint(w);
			return InvScale(Quaternion.Inverse(m_localRotation) * (l - LP));
		}

		Vector3 InvScale(Vector3 v) => new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
	}

	/// <summary>A transform laid out by anchors inside its parent rectangle (UI).</summary>
	public sealed class RectTransform : Transform
	{
		internal Vector2 m_anchoredPosition;
		internal float m_z;
		internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_sizeDelta = new Vector2(100, 100), m_pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		internal void CopyFrom(Transform t)
		{
			m_localRotation = t.m_localRotation;
			m_localScale = t.m_localScale;
			m_parent = t.m_parent;
			m_children = t.m_children;
			foreach (Transform c in m_children) c.m_parent = this;
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(t)] = this;
			LP = t.LP;
		}

		Rect ParentRect => m_parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 a = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
				return pr.min + Vector2.Scale(pr.size, a);
			}
		}

		internal override Vector3 LP
		{
			get { Vector2 r = AnchorReference; return new Vector3(r.x + m_anchoredPosition.x, r.y + m_anchoredPosition.y, m_z); }
			set { Vector2 r = AnchorReference; m_anchoredPosition = new Vector2(value.x - r.x, value.y - r.y); m_z = value.z; }
		}

		public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
		public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
		public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }

		public Rect rect
		{
			get
			{
				Vector2 size = Vector2.Scale(ParentRect.size, m_anchorMax - m_anchorMin) + m_sizeDelta;
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
			set { Vector2 d = value - offsetMin; m_sizeDelta -= d; m_anchoredPosition += Vector2.Scale(d, Vector2.one - m_pivot); }
		}
	}
}
