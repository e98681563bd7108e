// Stand-in for Unity's engine: the object model (Object, GameObject, Component, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Base of everything the engine holds; a destroyed object compares equal to null.</summary>
	public class Object
	{
		static int nextId;
		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] internal int m_id = ++nextId;
		internal string m_name = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() => m_name;
		internal virtual void SetName(string value) { m_name = value ?? ""; }

		static bool Alive(Object o) => (object)o != null && !o.m_destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if (an || bn) return an && bn && ((object)a == null || (object)b == null || ReferenceEquals(a, b));
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
		public override int GetHashCode() => m_id;
		public override string ToString() => Alive(this) ? name + " (" + GetType().FullName + ")" : "null";

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);

		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = ++nextId;
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root;
			using (EngineLoop.DeferAwake())
			{
				root = CloneTree(srcGo, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component c)
						Cloner.CopyFields(c, (Component)pair.Value, map);
				root.m_name = srcGo.m_name + "(Clone)";
				Transform t = root.transform, st = srcGo.transform;
				if (parent != null)
				{
					t.SetParentRaw(parent);
					if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
					else if (worldStays) { t.position = st.position; t.rotation = st.rotation; }
				}
				else
				{
					if (pos.HasValue) { t.localPosition = pos.Value; t.localRotation = rot.Value; }
					else { t.localPosition = st.position; t.localRotation = st.rotation; }
				}
			}
			EngineLoop.RefreshTree(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_name, src.transform is RectTransform);
			go.m_activeSelf = src.m_activeSelf;
			go.m_tag = src.m_tag;
			go.m_layer = src.m_layer;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				map[c] = go.AddComponentRaw(c.GetType(), false);
			}
			foreach (Transform child in src.transform.m_children)
				if (!child.m_destroyed)
					CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
			return go;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!obj) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}
		/// <summary>
		/// The allowDestroyingAssets argument is ignored in this stub, so anything passed is
		/// destroyed; Unity refuses to destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (obj) EngineLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.m_scene = SceneManager.DontDestroyScene();
		}

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
		public static Object FindObjectOfType(Type type, bool includeInactive) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T), false).Cast<T>().ToArray();
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type, bool includeInactive)
		{
			var list = new List<Object>();
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
	}

	/// <summary>A named object in the scene holding components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal string m_tag = "Untagged";
		internal int m_layer;
		internal SceneData m_scene;
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
		{
			foreach (Type t in components)
				if (t != typeof(Transform) && t != typeof(RectTransform))
					AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			m_name = name ?? "";
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			m_scene = SceneManager.ActiveSceneData();
			EngineLoop.objects.Add(this);
		}

		public Transform transform => m_transform;
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => m_activeSelf && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy);
		/// <summary>
		/// Any string is stored as the tag in this stub, unlike Unity, which throws a
		/// UnityException when the tag is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// Any int is stored as the layer in this stub, while Unity accepts only layers 0 to 31 and
		/// logs an error for any other value.
		/// </summary>
		public int layer { get { return m_layer; } set { m_layer = value; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			EngineLoop.RefreshTree(this);
		}

		/// <summary>Swaps the plain Transform for a RectTransform that keeps its place in the hierarchy.</summary>
		internal void ReplaceTransform(RectTransform rt)
		{
			rt.m_gameObject = this;
			rt.CopyFrom(m_transform);
			m_components[m_components.IndexOf(m_transform)] = rt;
			m_transform = rt;
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = AddComponentRaw(type, true);
			if (c is Behaviour b) EngineLoop.Refresh(b);
			return c;
		}

		internal Component AddComponentRaw(Type type, bool require)
		{
			if (type == typeof(RectTransform))
			{
				if (!(m_transform is RectTransform)) ReplaceTransform(new RectTransform());
				return m_transform;
			}
			if (type == typeof(Transform)) return m_transform;
			if (require) foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && GetComponent(req) == null && !req.IsAbstract)
						AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
			c.OnAdded();
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			CollectChildren(this, type, includeInactive, list);
			return list.ToArray();
		}
		static void CollectChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents(type));
			foreach (Transform child in go.m_transform.m_children.ToArray())
				CollectChildren(child.m_gameObject, type, includeInactive, list);
		}

		public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
		public Component GetComponentInParent(Type type, bool includeInactive = false) => GetComponentsInParent(type, includeInactive).FirstOrDefault();
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (includeInactive || t.m_gameObject.activeInHierarchy)
					list.AddRange(t.m_gameObject.GetComponents(type));
			return list.ToArray();
		}

		// ---- finding ----
		/// <summary>Active object by name, or by path "a/b/c" from a root.</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool path = name.Contains('/');
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (!path) { if (go.m_name == name) return go; continue; }
				Transform t = go.m_transform;
				int i = parts.Length - 1;
				for (; i >= 0 && t != null && t.m_gameObject.m_name == parts[i]; i--) t = t.m_parent;
				if (i < 0 && (t == null || !name.StartsWith("/"))) return go;
			}
			return null;
		}
	}

	/// <summary>A part attached to a GameObject.</summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;
		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject?.transform;
		/// <summary>
		/// The tag here can only be read through a component, unlike Unity, where Component.tag can
		/// also be set and changes the tag of the GameObject.
		/// </summary>
		public string tag => m_gameObject.tag;
		internal override string GetName() => m_gameObject != null ? m_gameObject.m_name : m_name;
		internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.m_name = value ?? ""; else m_name = value; }
		/// <summary>
		/// This stub compares the strings only, whereas Unity also reports an error when the tag
		/// passed in is not defined.
		/// </summary>
		public bool CompareTag(string t) => m_gameObject.m_tag == t;

		/// <summary>Called right after the component is attached (engine parts register themselves).</summary>
		internal virtual void OnAdded() { }
		/// <summary>Called when the component or its object is destroyed.</summary>
		internal virtual void OnRemoved() { }

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>(bool includeInactive = false) => m_gameObject.GetComponentInParent<T>(includeInactive);
	}

	/// <summary>A component that can be enabled and disabled.</summary>
	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		[NonSerialized] internal bool m_awoken, m_isOn;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; EngineLoop.Refresh(this); }
		}
		public bool isActiveAndEnabled => m_isOn;
		/// <summary>Engine parts: the component became active and enabled / stopped being so.</summary>
		internal virtual void OnEngineEnable() { }
		internal virtual void OnEngineDisable() { }
	}

	/// <summary>A data asset not attached to a GameObject.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.m_name = "";
			EngineLoop.CallAll(so, "Awake");
			EngineLoop.CallAll(so, "OnEnable");
			return so;
		}
	}

	/// <summary>Copies serialized fields from one component to its clone, remapping references inside the copied tree.</summary>
	internal static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsCopied(f))
						f.SetValue(dst, Copy(f.GetValue(src), map, f.DeclaringType.Assembly == engine));
		}

		static bool IsCopied(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && f.DeclaringType.Assembly != engine) return false;
			if (f.DeclaringType.Assembly == engine) return true;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return Serializable(f.FieldType);
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engine;
		}

		static object Copy(object v, Dictionary<Object, Object> map, bool engineField)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					var na = (Array)a.Clone();
					for (int i = 0; i < na.Length; i++) na.SetValue(Copy(a.GetValue(i), map, engineField), i);
					return na;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(Copy(e, map, engineField));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || typeof(Delegate).IsAssignableFrom(t)) return v;
			if (t.IsValueType && !HasObjectRefs(t)) return v;
			if (!t.IsValueType && (engineField && t.Assembly != engine || !t.IsDefined(typeof(SerializableAttribute), false))) return v;
			object n = t.IsValueType ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, map);
			return n;
		}

		static bool HasObjectRefs(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (f.FieldType != t) && (!f.FieldType.IsValueType || HasObjectRefs(f.FieldType)));
	}
}
