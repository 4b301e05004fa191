// Stand-in for the engine (UnityEngine): the frame loop, the scripts' lifecycle, scenes and
// cloning. `Engine` is the stand-in's own surface for the start and the tests, not the engine's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Pending { public MonoBehaviour owner; public string method; public Action action; public Object obj; public double at; public int frame; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Pending> invokes = new List<Pending>(), destroys = new List<Pending>(), laters = new List<Pending>();
		static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingScene;
		static bool building;
		internal static double time;
		internal static int frame;
		static bool inFrame;
		/// <summary>The frame that a wait counts from: outside a frame (a call from the start or a test), the one before the next.</summary>
		internal static int Now => inFrame ? frame : frame - 1;
		internal static float timeScale = 1;
		public const float FrameTime = 1f / 30;

		public static string SceneName { get; private set; }
		public static bool QuitRequested { get; internal set; }
		/// <summary>Every live scene object, inactive ones included, in creation order.</summary>
		public static List<GameObject> Objects => objects.Where(o => !o.destroyed && !o.asset).ToList();

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		/// <summary>The object leaves the scene and becomes what Resources.Load(path) gives.</summary>
		public static void RegisterResource(string path, Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) MarkAsset(go);
			resources[path] = obj;
		}
		static void MarkAsset(GameObject go)
		{
			go.asset = true;
			objects.Remove(go);
			foreach (var c in go.components) Index(c, false);
			foreach (var t in go.transform.children) MarkAsset(t.gameObject);
		}
		/// <summary>Loads a scene now (the first one).</summary>
		public static void LoadScene(string name)
		{
			pendingScene = name;
			DoPendingLoad();
		}
		public static void Mouse(Vector3 screenPosition, bool down)
		{
			Input.mousePosition = screenPosition;
			if (down) Input.mouseDown = true; else Input.mouseUp = true;
		}
		public static void Key(KeyCode key, bool down) => (down ? Input.keysDown : Input.keysUp).Add(key);
		/// <summary>Runs the action in the next frame.</summary>
		public static void Later(Action action) => laters.Add(new Pending { action = action, frame = Now });
		/// <summary>Runs ceil(seconds * 30) frames, at least one, whatever the time scale.</summary>
		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds * 30 - 1e-4));
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}

		/// <summary>Destroys everything, clears the prefs, time and registries, and zeroes the scripts' and plugins' statics.</summary>
		public static void Reset()
		{
			foreach (var o in objects) { o.destroyed = true; foreach (var c in o.components) c.destroyed = true; }
			foreach (var r in resources.Values) r.destroyed = true;
			objects.Clear(); byType.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); laters.Clear();
			pendingStarts.Clear(); contacts.Clear(); scenes.Clear(); resources.Clear();
			pendingScene = null; SceneName = null; QuitRequested = false; building = inFrame = false;
			time = 0; frame = 0; timeScale = 1;
			Input.Clear();
			Random.rng = new System.Random(1);
			PlayerPrefs.Clear();
			string[] engineSpaces = { "UnityEngine", "UnityEngine.UI", "UnityEngine.SceneManagement", "UnityEngine.Events" };
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				bool stubs = asm == typeof(Engine).Assembly;
				if (!stubs && asm.GetName().Name != "Game") continue;
				foreach (var t in asm.GetTypes())
				{
					if (t.ContainsGenericParameters || (stubs && engineSpaces.Contains(t.Namespace))) continue;
					foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
		}

		/// <summary>One frame: Starts, trigger contacts, Updates, coroutines and Invokes, destroys, a scene load.</summary>
		public static void Frame()
		{
			inFrame = true;
			Time.deltaTime = FrameTime * timeScale;
			while (pendingStarts.Count > 0)
			{
				var starts = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (var b in starts)
				{
					b.startQueued = false;
					if (b.destroyed || !b.live || b.started) continue;
					b.started = true;
					if (Invoke(b, "Start", null, out object r) && r is IEnumerator e) b.StartCoroutine(e);
				}
			}
			Physics2D.Contacts(contacts);
			foreach (var b in Scripts())
				if (b.live && b.started && !b.destroyed) Call(b, "Update", null);
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (c.waitOn != null ? c.waitOn.done : frame > c.frame && time >= c.until - 1e-5) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var p in Due(invokes))
				if (!p.owner.destroyed) Call(p.owner, p.method, null);
			foreach (var p in Due(laters))
			{
				try { p.action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			foreach (var p in Due(destroys)) DestroyNow(p.obj);
			DoPendingLoad();
			Input.Clear();
			time += Time.deltaTime;
			frame++;
			inFrame = false;
		}
		static List<Pending> Due(List<Pending> list)
		{
			var due = list.Where(p => frame > p.frame && time >= p.at - 1e-5 || p.at == double.MinValue).ToList();
			list.RemoveAll(due.Contains);
			return due;
		}
		static IEnumerable<MonoBehaviour> Scripts()
		{
			var all = new List<MonoBehaviour>();
			foreach (var o in objects.ToArray())
				if (!o.destroyed && o.activeInHierarchy)
					foreach (var c in o.components)
						if (c is MonoBehaviour b) all.Add(b);
			return all;
		}

		internal static void Step(Coroutine c)
		{
			c.waitOn = null;
			while (true)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (!more || c.done) { c.done = true; return; }
				object y = c.routine.Current;
				c.frame = Now;
				c.until = double.MinValue;
				if (y is Coroutine inner) { if (inner.done) continue; c.waitOn = inner; return; }
				// A WWW yield resumes at once in the same step, so the download counts as
				// finished; Unity resumes the coroutine only once the download has finished.
				if (y is WWW) continue;
				if (y is WaitForSeconds w) c.until = time + w.seconds;
				return;
			}
		}

		internal static void SceneLoad(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }
			pendingScene = name;
		}
		static void DoPendingLoad()
		{
			if (pendingScene == null) return;
			string name = pendingScene;
			pendingScene = null;
			foreach (var o in objects.ToArray())
				if (!o.destroyed && o.transform.parent == null && !o.persistent) DestroyNow(o);
			int first = objects.Count;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			SceneName = name;
			foreach (var o in objects.Skip(first).ToArray())
				foreach (var c in o.components.ToArray())
					if (c is MonoBehaviour b) UpdateState(b);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (!go.asset) Index(c, true);
		}
		static void Index(Component c, bool add)
		{
			if (!byType.TryGetValue(c.GetType(), out var list)) byType[c.GetType()] = list = new List<Component>();
			if (add) list.Add(c); else list.Remove(c);
		}
		internal static IEnumerable<T> All<T>() where T : Object
		{
			foreach (var pair in byType)
				if (typeof(T).IsAssignableFrom(pair.Key))
					foreach (var c in pair.Value) yield return (T)(Object)c;
		}

		/// <summary>Brings the scripts of the object and its children in line with their active and enabled state.</summary>
		internal static void Refresh(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour b) UpdateState(b);
			if (!go.activeInHierarchy)
				foreach (var c in coroutines)
					if (c.owner.gameObject == (object)go) c.done = true;
			foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}
		internal static void UpdateState(MonoBehaviour b)
		{
			if (building || b.destroyed || b.gameObject.asset) return;
			if (b.gameObject.activeInHierarchy && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
			bool live = !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
			if (live && !b.live)
			{
				b.live = true;
				if (!b.started && !b.startQueued) { b.startQueued = true; pendingStarts.Add(b); }
				Call(b, "OnEnable", null);
			}
			else if (!live && b.live)
			{
				b.live = false;
				Call(b, "OnDisable", null);
			}
		}

		/// <summary>Calls a message by name, whatever its access; false when the script has no such method.</summary>
		internal static bool Call(MonoBehaviour b, string name, object value) => Invoke(b, name, value, out _);
		static bool Invoke(MonoBehaviour b, string name, object value, out object result)
		{
			result = null;
			var key = (b.GetType(), name);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = b.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			if (m == null) return false;
			try { result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static void DestroyLater(Object obj, float t)
		{
			if (obj) destroys.Add(new Pending { obj = obj, at = t < 0 ? double.MinValue : time + t, frame = t < 0 ? -1 : Now });
		}
		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (var c in go.components.ToArray()) DestroyNow(c);
				go.transform._parent?.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				// Only OnDisable is sent here; Unity also sends OnDestroy to a destroyed script
				// that has awoken, and nothing in this stub does that.
				if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable", null); }
				c.destroyed = true;
				// A Transform is marked destroyed but stays on its object; Unity refuses to
				// destroy a Transform and logs an error instead.
				if (c is Transform) return;
				c.go.components.Remove(c);
				Index(c, false);
			}
			else obj.destroyed = true;
		}

		/// <summary>Clones the whole hierarchy; references inside it point to the clones.</summary>
		internal static Object Clone(Object original)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool was = building;
			building = true;
			GameObject root;
			try
			{
				root = CloneTree(src, src.transform.parent, map);
				foreach (var pair in map)
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				root.name = src.name + "(Clone)";
			}
			finally { building = was; }
			Refresh(root);
			return original is GameObject ? root : map[original];
		}
		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var d = new GameObject(s.name, s.transform is RectTransform) { tag = s.tag, layer = s.layer, active = s.active };
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform._parent = parent;
			parent?.children.Add(d.transform);
			d.transform.localPosition = s.transform.localPosition;
			d.transform.localRotation = s.transform.localRotation;
			d.transform.localScale = s.transform.localScale;
			if (s.transform is RectTransform r) ((RectTransform)d.transform).sizeDelta = r.sizeDelta;
			foreach (var c in s.components)
				if (!(c is Transform))
				{
					var n = (Component)Activator.CreateInstance(c.GetType());
					Attach(d, n);
					map[c] = n;
				}
			foreach (var t in s.transform.children.ToArray()) CloneTree(t.gameObject, d.transform, map);
			return d;
		}
		static readonly object Skip = new object();
		/// <summary>Scripts: their public and [SerializeField] fields. The engine's own components: all their state.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Assembly == typeof(Engine).Assembly && !(from is MonoBehaviour);
			for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsInitOnly && !engine) continue;
					object v = Copy(f.GetValue(from), map);
					if (v != Skip) f.SetValue(to, v);
				}
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
		}
		static object Copy(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Events.UnityEvent e: return e.Clone();
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
					{
						object x = Copy(a.GetValue(i), map);
						if (x == Skip) return Skip;
						na.SetValue(x, i);
					}
					return na;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					var et = v.GetType().GetGenericArguments()[0];
					if (!(et.IsValueType || et == typeof(string) || typeof(Object).IsAssignableFrom(et))) return Skip;
					foreach (var x in l) nl.Add(Copy(x, map));
					return nl;
				// A clone gets a copy of this dictionary here, though Unity does not serialize
				// dictionaries, so in Unity the clone keeps the one its own field initializer
				// made.
				case Dictionary<string, int> d: return new Dictionary<string, int>(d);
			}
			return v.GetType().IsValueType ? v : Skip;
		}
	}

	public static class Time
	{
		public static float time => (float)Engine.time;
		/// <summary>
		/// Fixed at one thirtieth of a second times the time scale each frame; Unity's value
		/// follows the real length of the last frame.
		/// </summary>
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
	}

	public static class Input
	{
		internal static bool mouseDown, mouseUp;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only the left button (0) is handled; buttons 1 and 2, which Unity reports, always give
		/// false here.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		internal static void Clear()
		{
			mouseDown = mouseUp = false;
			keysDown.Clear();
			keysUp.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720; Unity gives the size of the actual screen or window.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		/// <summary>
		/// Only stored; in Unity, setting it changes whether the device may dim and sleep.
		/// </summary>
		public static int sleepTimeout { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		/// <summary>
		/// Always false, unlike Unity, where it is true while playing in the editor.
		/// </summary>
		public static bool isEditor => false;
		/// <summary>
		/// Fixed values here; Unity reads these from the player settings.
		/// </summary>
		public static string bundleIdentifier => "com.example.towerdefence";
		public static string productName => "Tower Defence";
		public static string companyName => "Example Studio";
		/// <summary>
		/// Only prints the link; Unity opens it with the system's handler, such as the browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		/// <summary>
		/// Prints and sets QuitRequested, which stops Engine.Run; Unity closes the player and
		/// ignores the call in the editor.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Engine.QuitRequested = true;
		}
		public static void LoadLevel(string name) => Engine.SceneLoad(name);
	}

	public static class Resources
	{
		public static Object Load(string path) => Engine.resources.TryGetValue(path, out var o) ? o : null;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.SceneLoad(sceneName);
	}
}
