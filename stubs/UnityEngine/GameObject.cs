// Stand-in for the Unity engine: GameObject, Transform and RectTransform, the object hierarchy
// the game's scripts build, find and move.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform t;
		internal bool keep = false;
		internal bool isPrefab = false;
		private bool active = true;
		private string objectTag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			t.owner = this;
			components.Add(t);
			Engine.Created(this);
			foreach (Type type in types)
			{
				if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
			}
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// This stub takes any string as a tag, while Unity throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag { get { return objectTag; } set { objectTag = value; } }
		public int layer { get; set; }
		public bool CompareTag(string tag) { return objectTag == tag; }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Engine.Activated(this);
			if (was && !activeInHierarchy) Engine.Deactivated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(t is RectTransform)) ReplaceTransform(new RectTransform());
				return t;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		internal void ReplaceTransform(Transform n)
		{
			Transform old = t;
			n.owner = this;
			n.localPosition = old.localPosition;
			n.localRotation = old.localRotation;
			n.localScale = old.localScale;
			n.children = old.children;
			foreach (Transform child in n.children) child.p = n;
			n.p = old.p;
			if (n.p != null) n.p.children[n.p.children.IndexOf(old)] = n;
			components[components.IndexOf(old)] = n;
			t = n;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.t.children.ToArray()) Collect(child.gameObject, list, includeInactive);
		}

		/// <summary>
		/// Only whole names match here, while Unity reads a name with slashes as a path down the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.Live().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined just finds nothing here and in the plural form below, while
		/// Unity throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.Live().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Live().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		/// <summary>
		/// Only a MeshRenderer is added, plus a BoxCollider for Cube alone, while Unity gives every
		/// primitive a MeshFilter and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshRenderer>().material = new Material("Default-Material");
			if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
			return go;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp = Vector3.zero;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform p;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }

		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Transform parent { get { return p; } set { SetParent(value, true); } }

		public Transform root { get { return p == null ? this : p.root; } }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == p) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (p != null) p.children.Remove(this);
			p = newParent;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Engine.Reparented(gameObject, was);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public void DetachChildren() { foreach (Transform child in children.ToArray()) child.SetParent(null, true); }
		/// <summary>
		/// Only direct children are matched by whole name, while Unity's Transform.Find also
		/// follows a slash-separated path through descendants.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }
		public void SetSiblingIndex(int index)
		{
			if (p == null) return;
			p.children.Remove(this);
			p.children.Insert(Mathf.Clamp(index, 0, p.children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// The rect here uses only sizeDelta and pivot. Unity also adds the parent's size scaled by
		/// anchorMax minus anchorMin, so the two agree only where the anchors coincide.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

		public enum Axis { Horizontal, Vertical }

		/// <summary>
		/// The size goes straight into sizeDelta, which matches Unity only where the anchors
		/// coincide on that axis.
		/// </summary>
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
			else sizeDelta = new Vector2(sizeDelta.x, size);
		}
	}
}
