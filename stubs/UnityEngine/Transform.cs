// Stand-in for UnityEngine.Transform (Unity engine): place, parent and children of an object. On a
// placeholder object, Find and FindChild supply a missing child as a placeholder.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Local position and rotation are stored; world values are computed up the parent chain, and
	/// SetParent keeps the child lists, the scene's roots, the inScene flag and activation events
	/// in step.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;

		public Vector3 localScale = Vector3.one;

		internal void AttachParent(Transform p) { m_parent = p; }

		public Transform parent { get { return m_parent; } set { SetParent(value); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			var go = gameObject;
			bool was = go.activeInHierarchy;
			Vector3 world = position;
			if (m_parent != null) m_parent.children.Remove(this);
			else EngineLoop.roots.Remove(this);
			m_parent = p;
			if (p != null) p.children.Add(this);
			SetInScene(p == null ? go.inScene : p.gameObject.inScene);
			if (p == null && gameObject.inScene) EngineLoop.roots.Add(this);
			// Only position is restored; Unity also keeps world rotation and scale when
			// worldPositionStays is true.
			if (worldPositionStays) position = world;
			bool now = go.activeInHierarchy;
			if (!was && now) EngineLoop.Activated(go);
			else if (was && !now) EngineLoop.Deactivated(go);
		}

		void SetInScene(bool value)
		{
			gameObject.inScene = value;
			foreach (var c in children) c.SetInScene(value);
		}

		public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public int GetSiblingIndex() { return m_parent == null ? EngineLoop.roots.IndexOf(this) : m_parent.children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			var list = m_parent == null ? EngineLoop.roots : m_parent.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>A '/'-separated path below this transform.</summary>
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in t.children) if (!c.destroyed && c.name == part) { next = c; break; }
				if (next == null)
				{
					if (!t.gameObject.placeholder) return null;
					next = GameObject.Placeholder(part, false).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }

		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>
		/// Adds d along local axes to the local position, so a scaled parent scales the move;
		/// Unity's Space.Self move adds TransformDirection(d) to the world position.
		/// </summary>
		public void Translate(Vector3 d) { m_localPosition += m_localRotation * d; }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Translate(Vector3 d, Space space) { if (space == Space.World) position += d; else Translate(d); }

		public void Rotate(Vector3 euler) { m_localRotation = m_localRotation * Quaternion.Euler(euler); }

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }

		public void LookAt(Transform target) { LookAt(target.position); }
	}

	public enum Space { World, Self }
}
