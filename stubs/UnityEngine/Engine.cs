// Stand-in for the Unity engine's player loop, for the host only: building a scene, running
// frames, input, quitting and resetting all state between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Object> pendingDestroy = new List<Object>();
		internal static bool loading;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

		public static bool quitRequested { get; internal set; }

		/// <summary>Every live object, hidden ones included, in creation order.</summary>
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		/// <summary>Objects made until EndScene stay asleep, as a scene does while Unity loads it.</summary>
		public static void BeginScene() { loading = true; }

		public static void EndScene()
		{
			loading = false;
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null && go.activeInHierarchy) Propagate(go, true);
		}

		/// <summary>Marks an object as an asset: out of the scene, never woken, only copied by Instantiate.</summary>
		public static T MakePrefab<T>(T obj) where T : Object
		{
			var go = obj is Component c ? c.gameObject : obj as GameObject;
			go.prefab = true;
			return obj;
		}

		public static void SetScreen(int width, int height, float dpi)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		public static void SetDataPath(string folder)
		{
			Application.persistentDataPath = folder;
			Application.temporaryCachePath = Path.Combine(folder, "cache");
			Directory.CreateDirectory(Application.temporaryCachePath);
			PlayerPrefs.Reload();
		}

		public static void PressKey(KeyCode key) { keysPressed.Add(key); }

		/// <summary>Runs one frame: Start, Update, FixedUpdate, coroutines, LateUpdate, end-of-frame coroutines, destroys.</summary>
		public static void Step(float deltaTime)
		{
			keysDown = keysPressed;
			keysPressed = new HashSet<KeyCode>();
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			// This stub advances realtimeSinceStartup by the frame's deltaTime, unlike Unity,
			// where it follows the real clock.
			Time.realtimeSinceStartup += deltaTime;
			foreach (var b in Behaviours().Where(b => b.live && !b.started))
			{
				b.started = true;
				if (Invoke(b, "Start") is IEnumerator routine && b.gameObject.activeInHierarchy)
					((MonoBehaviour)b).StartCoroutine(routine);
			}
			// Here Update runs before FixedUpdate, and FixedUpdate runs exactly once per Step.
			// Unity runs FixedUpdate before Update, as many times per frame as the fixed timestep
			// fits, possibly none.
			Broadcast("Update");
			Broadcast("FixedUpdate");
			RunCoroutines(false);
			Broadcast("LateUpdate");
			RunCoroutines(true);
			foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			keysDown = new HashSet<KeyCode>();
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
				if (co.Ready(endOfFrame)) co.Step();
			coroutines.RemoveAll(co => co.done);
		}

		static IEnumerable<Behaviour> Behaviours()
		{
			return objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<Behaviour>();
		}

		static void Broadcast(string method, params object[] args)
		{
			foreach (var b in Behaviours())
				if (b.live && (b.started || method != "Update" && method != "FixedUpdate" && method != "LateUpdate"))
					Invoke(b, method, args);
		}

		/// <summary>What Unity does on quit: OnDisable and OnDestroy for all, and PlayerPrefs saved.</summary>
		public static void Shutdown()
		{
			// This stub sends no OnApplicationQuit before the OnDisable and OnDestroy calls,
			// unlike Unity, which sends it to every object when quitting.
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			PlayerPrefs.Save();
			quitRequested = true;
		}

		/// <summary>Forgets every object and all engine state without any callback (tests).</summary>
		public static void Reset()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			objects = new List<GameObject>();
			coroutines = new List<Coroutine>();
			pendingDestroy = new List<Object>();
			keysPressed = new HashSet<KeyCode>();
			keysDown = new HashSet<KeyCode>();
			loading = false;
			quitRequested = false;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			SetScreen(1024, 768, 0);
			Application.platform = RuntimePlatform.LinuxPlayer;
			PlayerPrefs.Reload();
		}

		/// <summary>The method a message of that name reaches: one taking the value's type, else one taking nothing.</summary>
		internal static MethodInfo FindMethod(Type type, string name, Type argType = null)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name, argType), out var found)) return found;
				var candidates = new List<MethodInfo>();
				for (var t = type; t != null; t = t.BaseType)
					candidates.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == (argType == null ? 0 : 1)
						&& (argType == null || m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)))
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
				return methods[(type, name, argType)] = found;
			}
		}

		internal static object Call(Component target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static object Invoke(Component target, string name, params object[] args)
		{
			var m = FindMethod(target.GetType(), name, args.Length > 0 ? args[0].GetType() : null);
			if (m == null) return null;
			return Call(target, m, m.GetParameters().Length == args.Length ? args : new object[m.GetParameters().Length]);
		}

		/// <summary>Awake (once) and OnEnable for a behaviour on an active object.</summary>
		internal static void Wake(Component c)
		{
			if (!(c is Behaviour b) || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Invoke(b, "Awake");
			}
			if (b.enabled && !b.live && b.gameObject.activeInHierarchy)
			{
				b.live = true;
				Invoke(b, "OnEnable");
			}
		}

		internal static void Sleep(Behaviour b)
		{
			b.live = false;
			if (b is MonoBehaviour mb) mb.StopAllCoroutines();
			Invoke(b, "OnDisable");
		}

		internal static void Propagate(GameObject go, bool active)
		{
			foreach (var c in go.components.ToArray())
			{
				if (go.activeInHierarchy != active) return;
				if (active) Wake(c);
				else if (c is Behaviour b && b.live) Sleep(b);
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Propagate(child.gameObject, active);
		}

		internal static void DestroyLater(Object obj)
		{
			if (obj) pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is Component c)
			{
				// Destroying a Transform here destroys its whole object, unlike Unity, which
				// refuses with an error and leaves the object in place.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour b && b.live) Sleep(b);
				if (c is Behaviour a && a.awoken) Invoke(c, "OnDestroy");
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			var go = (GameObject)obj;
			if (go.activeInHierarchy) Propagate(go, false);
			foreach (Transform child in go.transform) DestroyNow(child.gameObject);
			foreach (var comp in go.components.ToArray())
				if (comp is Behaviour a && a.awoken) Invoke(comp, "OnDestroy");
			go.transform.parent_?.children.Remove(go.transform);
			go.destroyed = true;
			foreach (var comp in go.components) comp.destroyed = true;
			objects.Remove(go);
		}

		internal static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
		{
			var source = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			var copy = CopyTree(source, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			loading = wasLoading;
			if (copy.activeInHierarchy && !loading) Propagate(copy, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { activeSelf_ = source.activeSelf_, hideFlags = source.hideFlags };
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (var c in source.components.Skip(1))
				map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in source.transform)
			{
				var childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParentRaw(copy.transform);
			}
			return copy;
		}

		/// <summary>Copies what Unity serializes: public fields of scripts, and the engine components' own state.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only public fields of scripts are copied here, unlike Unity, which also
					// copies private fields marked SerializeField.
					bool serialized = engineType || f.IsPublic;
					if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.Name == "children" || f.Name == "parent_") continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Material m) return new Material(m);
			if (value is Object o) return o != null && map.TryGetValue(o, out var mapped) ? mapped : value;
			// Lists, arrays and other values that are not Unity objects are shared by reference
			// between original and copy in this stub. Unity's Instantiate gives the copy its own
			// serialized lists and arrays.
			return value;
		}
	}
}
