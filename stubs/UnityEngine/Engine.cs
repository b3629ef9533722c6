// Stand-in for the Unity engine: the frame loop, scenes, cloning, time, application, camera, screen, files and log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal struct Pending
		{
			public Object target; public string method; public double due;
			public Pending(Object target, string method, double due) { this.target = target; this.method = method; this.due = due; }
		}

		class Scene { public string name; public int index; public Action build; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<Pending> delayedDestroys = new List<Pending>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();
		static List<GameObject> built;
		static string pendingLevel;
		internal static double time, fixedAccum;
		internal static float frameDelta;
		internal static bool inFixed;

		public static bool QuitRequested;
		public static IEnumerable<GameObject> LiveObjects => objects.ToArray();

		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); invokes.Clear(); delayedDestroys.Clear(); pendingDestroys.Clear(); startQueue.Clear(); scenes.Clear();
			built = null; pendingLevel = null;
			time = fixedAccum = 0; frameDelta = 0; inFixed = false;
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.unscaledDeltaTime = 0f;
			Application.loadedLevel = 0; Application.loadedLevelName = "";
			QuitRequested = false;
			Input.Reset();
			Physics2D.Reset();
		}

		public static void RegisterScene(string name, int index, Action build) => scenes[name] = new Scene { name = name, index = index, build = build };

		public static GameObject NewPrefab(string name) => new GameObject(name, true);

		internal static void LoadLevel(string name) => pendingLevel = name;

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds * 60f - 1e-3);
			for (int i = 0; i < n; i++) Step();
		}

		// One frame of 1/60 s, in the engine's order.
		public static void Step()
		{
			// Every frame advances exactly 1/60 s of unscaled time, whereas Unity measures how
			// long each frame really took.
			const float dt = 1f / 60f;
			Time.unscaledDeltaTime = dt;
			frameDelta = dt * Time.timeScale;
			time += frameDelta;
			RunStarts();
			fixedAccum += frameDelta;
			while (Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccum -= Time.fixedDeltaTime;
				RunStarts();
				inFixed = true;
				try
				{
					ForEachBehaviour("FixedUpdate");
					Physics2D.Simulate(Time.fixedDeltaTime);
				}
				finally { inFixed = false; }
			}
			foreach (Pending p in TakeDue(invokes).OrderBy(i => i.due))
			{
				if (p.target && !Call((MonoBehaviour)p.target, p.method, null, false))
					Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
			}
			RunStarts();
			ForEachBehaviour("Update");
			ForEachBehaviour("LateUpdate");
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c.on)
						try { c.EngineFrame(frameDelta); }
						catch (Exception e) { LogException(c, "EngineFrame", e); }
			}
			foreach (Pending p in TakeDue(delayedDestroys)) Destroy(p.target, 0f);
			ProcessDestroys();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				DoLoad(level);
				ProcessDestroys();
			}
			Input.EndFrame();
		}

		// Removes and returns, in the order they were added, the entries due by now.
		static List<Pending> TakeDue(List<Pending> list)
		{
			Predicate<Pending> due = p => p.due <= time + 1e-9;
			List<Pending> taken = list.FindAll(due);
			list.RemoveAll(due);
			return taken;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static void ForEachBehaviour(string method)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.on && mb.started) Call(mb, method, null, false);
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] queue = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in queue)
				{
					if (mb.started || !mb.on || mb.destroyed) continue;
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			}
		}

		static void DoLoad(string name)
		{
			if (!scenes.TryGetValue(name, out Scene scene)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform._parent is null && !go.keep && !go.destroyed) DestroyNow(go);
			Application.loadedLevel = scene.index;
			Application.loadedLevelName = scene.name;
			built = new List<GameObject>();
			try { scene.build(); }
			catch (Exception e) { Debug.LogError("Building scene " + name + ": " + e); }
			List<GameObject> made = built;
			built = null;
			foreach (GameObject go in made)
				if (!go.prefab && !go.destroyed) foreach (Component c in go.components) FillFields(c);
			foreach (GameObject go in made) Activate(go, false);
			foreach (MonoBehaviour mb in Behaviours()) if (mb.awoken && !mb.destroyed) Call(mb, "OnLevelWasLoaded", scene.index, true);
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			built?.Add(go);
		}

		internal static void MakePrefab(Transform t)
		{
			t.gameObject.prefab = true;
			objects.Remove(t.gameObject);
			foreach (Transform c in t.children) MakePrefab(c);
		}

		// Lifecycle: runs Awake / OnEnable / OnDisable as the object's state requires (deferred while a scene is built).
		internal static void Activate(GameObject go, bool recurse)
		{
			if (built != null || go.prefab || go.destroyed) return;
			foreach (Component c in go.components.ToArray()) Sync(c);
			if (recurse) foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject, true);
		}

		internal static void Sync(Component c)
		{
			GameObject go = c.gameObject;
			if (built != null || go is null || go.prefab || go.destroyed || c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (go.activeInHierarchy && !c.awoken)
			{
				c.awoken = true;
				if (mb is not null) Call(mb, "Awake", null, false);
			}
			bool shouldBeOn = c.awoken && go.activeInHierarchy && !(c is Behaviour b && !b._enabled) && !c.destroyed;
			if (shouldBeOn && !c.on)
			{
				c.on = true;
				if (mb is not null)
				{
					Call(mb, "OnEnable", null, false);
					if (!mb.started) startQueue.Add(mb);
				}
			}
			else if (!shouldBeOn && c.on)
			{
				c.on = false;
				if (mb is not null) Call(mb, "OnDisable", null, false);
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			if (t > 0f) { delayedDestroys.Add(new Pending(obj, null, time + t)); return; }
			// Destroying a prefab, or a component on one, is skipped without any message, while
			// Unity refuses to destroy assets and logs an error.
			if (obj is GameObject g && g.prefab || obj is Component c && c.gameObject.prefab) return;
			pendingDestroys.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (pendingDestroys.Count > 0)
			{
				Object o = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				// A Transform queued on its own is dropped silently here, whereas Unity logs an
				// error saying a Transform component can't be destroyed.
				if (o is GameObject go) DestroyNow(go);
				else if (o is Component c && !(c is Transform) && !c.destroyed) DestroyComponent(c, true);
			}
		}

		static void DestroyNow(GameObject root)
		{
			if (root.destroyed) return;
			root.transform.SetParentRaw(null);
			List<GameObject> tree = new List<GameObject> { root };
			for (int i = 0; i < tree.Count; i++) foreach (Transform ch in tree[i].transform.children) tree.Add(ch.gameObject);
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
				go.destroyed = true;
				objects.Remove(go);
			}
		}

		static void DestroyComponent(Component c, bool remove)
		{
			if (c.on) { c.on = false; if (c is MonoBehaviour mb) Call(mb, "OnDisable", null, false); }
			if (c.awoken && c is MonoBehaviour m) Call(m, "OnDestroy", null, false);
			c.destroyed = true;
			if (remove) c.gameObject.components.Remove(c);
		}

		// Reflection: SendMessage-style call of a method with no or one parameter, declared on the type or a base.
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		static MethodInfo Find(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
				if (ms.Length == 0) continue;
				found = ms.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms[0];
				break;
			}
			return methods[(type, name, hasArg)] = found;
		}

		internal static bool Call(MonoBehaviour target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Find(target.GetType(), name, hasArg);
			if (m == null) return false;
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				try
				{
					if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
					else if (!pt.IsInstanceOfType(arg)) arg = pt.IsEnum ? (arg is string text ? Enum.Parse(pt, text) : Enum.ToObject(pt, Convert.ToInt32(arg))) : Convert.ChangeType(arg, pt);
				}
				catch (Exception e) { Debug.LogError(target.GetType().Name + "." + name + ": bad argument: " + e.Message); return true; }
				args = new[] { arg };
			}
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(target, name, e.InnerException ?? e); }
			return true;
		}

		static void LogException(Component c, string method, Exception e)
		{
			string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + c.GetType().Name + "." + method + ") " + where);
		}

		// Serializer behaviour: null serialized arrays, lists and [Serializable] classes get empty instances.
		internal static void FillFields(Component c)
		{
			for (Type t = c.GetType(); !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				{
					if (!SerializedField(f) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (IsList(ft) || IsPlainSerializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		static bool SerializedField(FieldInfo f) => f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly;
		static bool IsEngineBase(Type t) => t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static bool IsPlainSerializable(Type t) => t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
			&& t.Assembly != typeof(object).Assembly && t != typeof(string);

		// Instantiate: clone the object's tree; see the cloning rule in the contract.
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// A null or destroyed original only logs this message and returns null, whereas Unity
			// throws an ArgumentException.
			if (src is null || original.destroyed) { Debug.LogError("The Object you want to instantiate is null."); return null; }
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(src, null, map, sources);
			foreach (Component sc in sources)
			{
				Component dc = (Component)map[sc];
				if (sc is Behaviour sb) ((Behaviour)dc)._enabled = sb._enabled;
				if (sc is Transform) continue;
				for (Type t = sc.GetType(); !IsEngineBase(t); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
						if (Copied(f)) f.SetValue(dc, CopyValue(f.GetValue(sc), map));
			}
			root.name = src.name + "(Clone)";
			root.transform.localPosition = place ? position : src.transform.position;
			root.transform.localRotation = place ? rotation : src.transform.rotation;
			Activate(root, true);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.SetActiveRaw(src.activeSelf);
			Transform st = src.transform, dt = go.transform;
			map[st] = dt;
			sources.Add(st);
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			dt.SetParentRaw(parent);
			foreach (Component sc in src.components)
			{
				if (sc is Transform) continue;
				Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
				dc.gameObject = go;
				go.components.Add(dc);
				map[sc] = dc;
				sources.Add(sc);
			}
			foreach (Transform child in st.children) CloneTree(child.gameObject, dt, map, sources);
			return go;
		}

		static readonly Assembly stubs = typeof(Object).Assembly;

		static bool Copied(FieldInfo f)
		{
			if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.DeclaringType.Assembly == stubs) return true;
			return SerializedField(f) && Serializable(f.FieldType);
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Assembly == stubs || t.IsDefined(typeof(SerializableAttribute), false);
			return IsPlainSerializable(t);
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v is null || v is string || v is Delegate) return v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out object co) ? co : o;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (IsList(t))
			{
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in (IList)v) n.Add(CopyValue(e, map));
				return n;
			}
			if (t.Assembly == typeof(object).Assembly || !(t.IsValueType || t.Assembly == stubs || IsPlainSerializable(t))) return v;
			object copy = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) map[v] = copy;
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					if (t.IsValueType ? !f.FieldType.IsPrimitive : Copied(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
			return copy;
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float unscaledDeltaTime;
		public static float deltaTime => Engine.inFixed ? fixedDeltaTime : Engine.frameDelta;
	}

	public static class Application
	{
		static string dataPath = "save";
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// The value is only stored: Step keeps its fixed 1/60 s frame whatever is set, unlike
		/// Unity, which paces frames by it.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			// Unless set, this gives the relative folder "save" and creates it on first read; in
			// Unity the property is read-only and points to a per-platform folder.
			get { if (!Directory.Exists(dataPath)) Directory.CreateDirectory(dataPath); return dataPath; }
			set => dataPath = value;
		}

		public static void LoadLevel(string name) => Engine.LoadLevel(name);
		/// <summary>
		/// Only prints the URL to the console, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		/// <summary>
		/// Only raises QuitRequested and prints, while Unity ends the running player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; Console.WriteLine("Quit"); }
	}

	public static class Debug
	{
		public static Action<string> LogHook;
		static void Write(object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Console.WriteLine(s);
			LogHook?.Invoke(s);
		}
		public static void Log(object message) => Write(message);
		/// <summary>
		/// Writes exactly like Log, to the console and LogHook, with no error level or stack trace
		/// as Unity gives.
		/// </summary>
		public static void LogError(object message) => Write(message);
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size held in writable fields, unlike Unity, where width and height are
		/// read-only and report the real display.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; } = "";
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// Only TextAsset requests are served, and only from an .xml file under Resources
			// beside the binary; anything else gives null, unlike Unity, which loads any asset
			// type from its Resources folders.
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
			if (!File.Exists(file)) return null;
			return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Component c in go.components) if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		/// <summary>
		/// Maps as an orthographic camera facing +z over the whole screen, ignoring orthographic,
		/// rect and the rotation, while Unity's result depends on all of them.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = 2f * orthographicSize / Screen.height;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = Screen.height / (2f * orthographicSize);
			return new Vector3((p.x - c.x) * k + Screen.width / 2f, (p.y - c.y) * k + Screen.height / 2f, p.z - c.z);
		}
	}
}
