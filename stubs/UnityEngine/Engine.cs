// Stand-in for the Unity engine's player loop: the scene registry, object lifecycle (Awake,
// Start, Update, coroutines, LateUpdate, OnGUI, OnDestroy), Instantiate, Destroy and scene
// loading. The host program drives it a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static List<GameObject> objects = new List<GameObject>();
		private static List<GameObject> pending = new List<GameObject>();
		private static bool building = false;
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static string nextScene = null;
		private static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Set by Application.Quit; the host stops when it is true.</summary>
		public static bool quit = false;

		/// <summary>Registers the code that builds a scene, under the name the game loads it by.</summary>
		public static void Register(string sceneName, Action builder) { scenes[sceneName] = builder; }

		/// <summary>Builds objects as a scene does: they all exist before the first of them wakes.</summary>
		public static void Build(Action builder)
		{
			bool was = building;
			building = true;
			try { builder(); }
			finally { building = was; }
			if (!was) WakePending();
		}

		/// <summary>Takes an object and its children out of every scene, as a prefab asset.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (GameObject g in Tree(go))
			{
				g.isPrefab = true;
				objects.Remove(g);
				pending.Remove(g);
			}
			return go;
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(go => !go.destroyed).ToList(); }

		internal static List<GameObject> Tree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform child in go.t.children.ToList()) list.AddRange(Tree(child.gameObject));
			return list;
		}

		internal static void Created(GameObject go)
		{
			objects.Add(go);
			if (building) pending.Add(go);
		}

		internal static void Added(Component c)
		{
			GameObject go = c.owner;
			if (go.isPrefab || building || !go.activeInHierarchy) return;
			Awake(c as MonoBehaviour);
		}

		internal static void Activated(GameObject go)
		{
			if (go.isPrefab || building) return;
			foreach (GameObject g in Tree(go).Where(x => x.activeInHierarchy))
			{
				foreach (Component c in g.components.ToList()) Awake(c as MonoBehaviour);
			}
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (GameObject g in Tree(go))
			{
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>()) mb.StopAllCoroutines();
			}
		}

		internal static void Reparented(GameObject go, bool wasActive)
		{
			Transform parent = go.t.parent;
			bool toPrefab = parent != null && parent.gameObject.isPrefab;
			if (toPrefab != go.isPrefab)
			{
				if (toPrefab) MakePrefab(go);
				else foreach (GameObject g in Tree(go)) { g.isPrefab = false; objects.Add(g); }
			}
			if (wasActive && !go.activeInHierarchy) Deactivated(go);
			if (!wasActive && go.activeInHierarchy) Activated(go);
		}

		private static void WakePending()
		{
			List<GameObject> list = pending.ToList();
			pending.Clear();
			foreach (GameObject go in list)
			{
				if (go.destroyed || go.isPrefab || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToList()) Awake(c as MonoBehaviour);
			}
		}

		private static void Awake(MonoBehaviour mb)
		{
			if (mb == null || mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		private static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				if (m != null) break;
			}
			methods[key] = m;
			return m;
		}

		internal static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name, args.Length);
			if (m == null) return;
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		private static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in Live())
			{
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				{
					if (!mb.destroyed && !go.destroyed && go.activeInHierarchy) yield return mb;
				}
			}
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			// Unlike Unity, a frame here has no FixedUpdate, physics step, OnEnable or OnDisable.
			// Start, Update, Invoke calls with coroutines, LateUpdate and OnGUI run in that order.
			// OnGUI runs once per frame, where Unity calls it once per GUI event.
			Time.Advance();
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.enabled && mb.awoken && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.enabled && mb.started) Call(mb, "Update");
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (KeyValuePair<string, float> i in mb.invokes.ToList())
				{
					if (i.Value > Time.time || mb.destroyed) continue;
					mb.invokes.Remove(i);
					Call(mb, i.Key);
				}
				foreach (Coroutine c in mb.coroutines.ToList())
				{
					if (Ready(c)) Step(c);
				}
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.enabled && mb.started) Call(mb, "LateUpdate");
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.enabled && mb.started) Call(mb, "OnGUI");
			}
			EndFrame();
			Input.EndFrame();
		}

		private static bool Ready(Coroutine c)
		{
			if (c.done || c.lastFrame >= Time.frameCount) return false;
			if (c.waitFor is WaitForSeconds) return Time.time >= c.waitUntil;
			if (c.waitFor is Coroutine) return ((Coroutine)c.waitFor).done;
			return true;
		}

		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0)
				{
					Finish(c);
					// As in Unity, a coroutine waiting on this one goes on at once, in the same frame.
					if (c.waiter != null && !c.waiter.done && c.waiter.waitFor == c) Step(c.waiter);
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.waitFor = y;
				if (y is Coroutine) ((Coroutine)y).waiter = c;
				c.lastFrame = Time.frameCount;
				if (y is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		private static void Finish(Coroutine c)
		{
			c.done = true;
			c.owner.coroutines.Remove(c);
		}

		internal static void QueueDestroy(Object obj, float time)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
		}

		private static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToList())
			{
				if (d.Value > Time.time) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (nextScene != null)
			{
				string name = nextScene;
				nextScene = null;
				LoadNow(name);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				List<GameObject> tree = Tree(go);
				foreach (GameObject g in tree)
				{
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
					{
						mb.StopAllCoroutines();
						if (mb.awoken) Call(mb, "OnDestroy");
					}
				}
				if (go.t.p != null) go.t.p.children.Remove(go.t);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					mb.StopAllCoroutines();
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.owner.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		internal static void RequestLoad(string sceneName)
		{
			if (!scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Level '" + sceneName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			nextScene = sceneName;
		}

		/// <summary>
		/// The program's start: builds the objects that live through every scene together with the
		/// first scene, as Unity's first scene holds them. Any earlier run's objects are destroyed.
		/// </summary>
		public static void Start(string sceneName, Action persistent)
		{
			// Unlike Unity, the same process can start again, because every live object of an
			// earlier run is destroyed first.
			foreach (GameObject go in Live()) DestroyNow(go);
			destroyQueue.Clear();
			nextScene = null;
			quit = false;
			Input.EndFrame();
			Application.loadedLevelName = sceneName;
			// Where Unity uses the build settings order, this uses the name's position among the
			// registered names, and a name that was never registered gives -1.
			Application.loadedLevel = scenes.Keys.ToList().IndexOf(sceneName);
			Build(() =>
			{
				persistent();
				if (scenes.ContainsKey(sceneName)) scenes[sceneName]();
				else RequestLoad(sceneName);
			});
		}

		/// <summary>Loads a scene: every object not kept is destroyed, then the scene is built.</summary>
		private static void LoadNow(string sceneName)
		{
			foreach (GameObject go in Live())
			{
				if (go.t.p == null && !go.keep) DestroyNow(go);
			}
			// Timed Destroy calls still pending are dropped here. A kept object that was queued
			// with a delay therefore survives the load, whereas Unity would still destroy it once
			// the delay ran out.
			destroyQueue.Clear();
			Application.loadedLevelName = sceneName;
			Application.loadedLevel = scenes.Keys.ToList().IndexOf(sceneName);
			Build(scenes[sceneName]);
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (Find(mb.GetType(), "OnLevelWasLoaded", 1) != null) Call(mb, "OnLevelWasLoaded", Application.loadedLevel);
				else Call(mb, "OnLevelWasLoaded");
			}
		}

		/// <summary>Instantiate: clones a hierarchy as Unity's serialisation copies it.</summary>
		internal static Object Clone(Object original, Action<Transform> place)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<GameObject> copies = new List<GameObject>();
			bool was = building;
			building = true;
			GameObject root;
			try
			{
				root = CloneObject(source, null, map, copies);
				root.name = source.name + "(Clone)";
				root.t.lp = source.t.position;
				root.t.lr = source.t.rotation;
				root.t.ls = source.t.lossyScale;
				foreach (KeyValuePair<object, object> pair in map.ToList())
				{
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				}
			}
			finally
			{
				building = was;
			}
			if (place != null) place(root.t);
			if (!was)
			{
				foreach (GameObject go in copies) pending.Remove(go);
				foreach (GameObject go in copies)
				{
					if (go.activeInHierarchy) foreach (Component c in go.components.ToList()) Awake(c as MonoBehaviour);
				}
			}
			return (Object)map[original];
		}

		private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<GameObject> copies)
		{
			GameObject go = source.t is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			copies.Add(go);
			map[source] = go;
			map[source.t] = go.t;
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActive(source.activeSelf);
			go.t.p = parent;
			if (parent != null) parent.children.Add(go.t);
			go.t.lp = source.t.lp;
			go.t.lr = source.t.lr;
			go.t.ls = source.t.ls;
			if (source.t is RectTransform)
			{
				RectTransform s = (RectTransform)source.t, d = (RectTransform)go.t;
				d.sizeDelta = s.sizeDelta;
				d.pivot = s.pivot;
				d.anchorMin = s.anchorMin;
				d.anchorMax = s.anchorMax;
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = go;
				go.components.Add(n);
				map[c] = n;
				if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
			}
			foreach (Transform child in source.t.children) CloneObject(child.gameObject, go.t, map, copies);
			return go;
		}

		private static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
				}
			}
		}

		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object value = f.GetValue(from);
				bool copied;
				object copy = CopyValue(value, f.FieldType, map, IsEngineType(f.DeclaringType), out copied);
				if (copied) f.SetValue(to, copy);
			}
		}

		private static object CopyValue(object value, Type type, Dictionary<object, object> map, bool engine, out bool copied)
		{
			copied = true;
			if (value == null) return null;
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return value;
			// Unity's serializer skips delegate fields and leaves them null in the copy. Here a
			// delegate is kept instead, and each target inside the cloned tree is swapped for its
			// copy.
			if (value is Delegate)
			{
				Delegate result = null;
				foreach (Delegate d in ((Delegate)value).GetInvocationList())
				{
					object target;
					Delegate n = d.Target != null && map.TryGetValue(d.Target, out target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
					result = Delegate.Combine(result, n);
				}
				return result;
			}
			if (vt.IsArray)
			{
				Array a = (Array)value;
				Array n = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					bool ok;
					object e = CopyValue(a.GetValue(i), vt.GetElementType(), map, engine, out ok);
					if (ok) n.SetValue(e, i);
				}
				return n;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)value;
				IList n = (IList)Activator.CreateInstance(vt);
				foreach (object item in l)
				{
					bool ok;
					object e = CopyValue(item, vt.GetGenericArguments()[0], map, engine, out ok);
					n.Add(ok ? e : null);
				}
				return n;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsGenericType && vt.GetConstructor(Type.EmptyTypes) != null || engine && IsEngineType(vt))
			{
				object n = Activator.CreateInstance(vt, true);
				CopyFields(value, n, map);
				return n;
			}
			copied = engine;
			return value;
		}
	}
}
