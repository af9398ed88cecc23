// Stand-in for the Unity player loop, driven by the host a frame at a time; also Time. Engine is the host's API (not Unity's).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static bool quitRequested;
		public static string sceneName;

		internal const double frameTime = 1.0 / 60.0;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static List<GameObject> heldBack;
		internal static int prefabDepth;
		internal static string pendingLevel;
		internal static int frame, tick;
		internal static double time, fixedTime, levelTime;
		internal static bool inFixed;

		static Dictionary<string, MethodInfo> scenes, prefabs;
		static Dictionary<Type, Dictionary<string, List<Msg>>> msgCache = new Dictionary<Type, Dictionary<string, List<Msg>>>();

		internal class Msg
		{
			public MethodInfo method;
			public Type arg;
		}

		// Resets the whole stand-in: no objects, no caches, time 0, the given screen and data folder.
		public static void Start(int width, int height, string dataPath)
		{
			foreach (GameObject go in objects) Wipe(go);
			foreach (Object o in Resources.cache.Values) if (o is GameObject) Wipe((GameObject)o);
			objects.Clear();
			routines.Clear();
			pendingDestroy.Clear();
			Resources.cache.Clear();
			heldBack = null;
			prefabDepth = 0;
			pendingLevel = null;
			sceneName = null;
			quitRequested = false;
			frame = tick = 0;
			time = fixedTime = levelTime = 0;
			inFixed = false;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Screen.width = width;
			Screen.height = height;
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			PlayerPrefs.Load();
			Input.Reset();
			AudioSource.played.Clear();
			RenderTexture.active = null;
		}

		static void Wipe(GameObject go)
		{
			foreach (Transform ch in go.transform.children) Wipe(ch.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
				if (!go.destroyed) list.Add(go);
			return list;
		}

		public static void TouchDown(int finger, Vector2 pos) { Input.Feed(finger, 0, pos); }
		public static void TouchMove(int finger, Vector2 pos) { Input.Feed(finger, 1, pos); }
		public static void TouchUp(int finger) { Input.Feed(finger, 2, Vector2.zero); }
		public static void PressKey(KeyCode k) { Input.pressed.Add(k); }

		public static void Pause(bool paused)
		{
			int n = objects.Count;
			for (int i = 0; i < n; i++)
			{
				GameObject go = objects[i];
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send((MonoBehaviour)c, "OnApplicationPause", paused, true);
			}
		}

		// Destroys the scene and builds the named [Scene].
		public static void LoadScene(string name)
		{
			MethodInfo m = Find(ref scenes, typeof(SceneAttribute), name);
			if (m == null) { Debug.LogError("Level '" + name + "' couldn't be loaded."); return; }
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyGameObject(go);
			Cleanup();
			sceneName = name;
			levelTime = time;
			List<GameObject> created = heldBack = new List<GameObject>();
			try { m.Invoke(null, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			finally { heldBack = null; }
			foreach (GameObject go in created)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !((MonoBehaviour)c).awoken) Awaken((MonoBehaviour)c);
		}

		internal static GameObject BuildPrefab(string path)
		{
			MethodInfo m = Find(ref prefabs, typeof(PrefabAttribute), path);
			if (m == null) return null;
			prefabDepth++;
			try { return (GameObject)m.Invoke(null, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			finally { prefabDepth--; }
		}

		static MethodInfo Find(ref Dictionary<string, MethodInfo> table, Type attr, string key)
		{
			if (table == null)
			{
				table = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
				foreach (Type t in typeof(Engine).Assembly.GetTypes())
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Attribute a = m.GetCustomAttribute(attr);
						if (a is SceneAttribute) table[((SceneAttribute)a).name] = m;
						if (a is PrefabAttribute) table[((PrefabAttribute)a).path] = m;
					}
			}
			MethodInfo r;
			return table.TryGetValue(key, out r) ? r : null;
		}

		// One frame of 1/60 s.
		public static void Step()
		{
			frame++;
			time += frameTime * Time.timeScale;
			Input.NextFrame();
			StartPass();
			while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
			{
				fixedTime += Time.fixedDeltaTime;
				inFixed = true;
				Phase("FixedUpdate");
				inFixed = false;
			}
			StartPass();
			Phase("Update");
			RunRoutines(false);
			StartPass();
			Phase("LateUpdate");
			int n = objects.Count;
			for (int i = 0; i < n; i++)
			{
				GameObject go = objects[i];
				if (go.destroyed || !go.activeInHierarchy) continue;
				for (int j = 0; j < go.components.Count; j++)
				{
					Component c = go.components[j];
					if (c is MonoBehaviour || (c is Behaviour && !((Behaviour)c).isEnabled)) continue;
					try { c.EngineUpdate(); }
					catch (Exception e) { Debug.LogException(e); }
				}
			}
			RunRoutines(true);
			for (int guard = 0; guard < 100 && pendingDestroy.Count > 0; guard++)
			{
				List<KeyValuePair<Object, double>> due = pendingDestroy.FindAll(p => p.Value <= time + 1e-6);
				if (due.Count == 0) break;
				pendingDestroy.RemoveAll(p => p.Value <= time + 1e-6);
				foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
			}
			Cleanup();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		static void Cleanup()
		{
			objects.RemoveAll(g => g.destroyed);
			routines.RemoveAll(c => c.done);
		}

		static void StartPass()
		{
			int n = objects.Count;
			for (int i = 0; i < n; i++)
			{
				GameObject go = objects[i];
				for (int j = 0; j < go.components.Count && !go.destroyed && go.activeInHierarchy; j++)
				{
					MonoBehaviour b = go.components[j] as MonoBehaviour;
					if (b == null || b.started || !b.isOn) continue;
					b.started = true;
					Send(b, "Start", null, false);
				}
			}
		}

		static void Phase(string name)
		{
			int n = objects.Count;
			for (int i = 0; i < n; i++)
			{
				GameObject go = objects[i];
				for (int j = 0; j < go.components.Count && !go.destroyed && go.activeInHierarchy; j++)
				{
					MonoBehaviour b = go.components[j] as MonoBehaviour;
					if (b != null && b.started && b.isOn) Send(b, name, null, false);
				}
			}
		}

		// After Update: null, WaitForSeconds, WWW, Coroutine; at the end of the frame: WaitForEndOfFrame.
		static void RunRoutines(bool endOfFrame)
		{
			tick++;
			foreach (Coroutine c in routines.ToArray())
				if (c.Ready(endOfFrame)) c.Step();
		}

		internal static void StopRoutines(MonoBehaviour b)
		{
			foreach (Coroutine c in routines)
				if (ReferenceEquals(c.owner, b)) c.done = true;
		}

		internal static void Register(GameObject go)
		{
			if (go.isAsset) return;
			objects.Add(go);
			if (heldBack != null) heldBack.Add(go);
		}

		// Scene objects get messages; prefab assets and objects of a scene being built don't (yet).
		internal static bool Messages(GameObject go) { return !go.isAsset && heldBack == null; }

		internal static void Created(GameObject root)
		{
			if (Messages(root) && root.activeInHierarchy) Activate(root);
		}

		internal static void Awaken(MonoBehaviour b)
		{
			b.awoken = true;
			Send(b, "Awake", null, false);
			EnabledChanged(b);
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (!b.awoken || b.destroyed || !Messages(b.go)) return;
			bool on = b.isEnabled && b.go.activeInHierarchy;
			if (on == b.isOn) return;
			b.isOn = on;
			Send(b, on ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (!Messages(go) || was == go.activeInHierarchy) return;
			if (was) Deactivate(go);
			else Activate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				if (!b.awoken) Awaken(b);
				else EnabledChanged(b);
			}
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeField) Activate(ch.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				if (b.isOn) { b.isOn = false; Send(b, "OnDisable", null, false); }
				StopRoutines(b);
			}
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeField) Deactivate(ch.gameObject);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject) DestroyGameObject((GameObject)o);
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component)
			{
				Component c = (Component)o;
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null)
				{
					if (b.isOn) { b.isOn = false; Send(b, "OnDisable", null, false); }
					if (b.awoken) Send(b, "OnDestroy", null, false);
					StopRoutines(b);
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			if (Messages(go) && go.activeInHierarchy) Deactivate(go);
			DestroyTree(go);
			go.transform.AttachTo(null);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && Messages(go)) Send(b, "OnDestroy", null, false);
				if (b != null) StopRoutines(b);
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		// Messages: found by name on every script of the object, private and inherited ones too.
		internal static void Message(GameObject go, string name, object value, bool hasValue, SendMessageOptions options, int mode)
		{
			bool received = false;
			if (Messages(go) && go.activeInHierarchy)
			{
				List<GameObject> targets = new List<GameObject>();
				if (mode == 1) Descend(go, targets);
				else for (Transform t = go.transform; t != null; t = mode == 2 ? t.parent : null) targets.Add(t.gameObject);
				foreach (GameObject g in targets)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed && Send((MonoBehaviour)c, name, value, hasValue)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static void Descend(GameObject go, List<GameObject> list)
		{
			if (!go.activeInHierarchy) return;
			list.Add(go);
			foreach (Transform ch in go.transform.children) Descend(ch.gameObject, list);
		}

		internal static bool Send(MonoBehaviour b, string name, object value, bool hasValue)
		{
			Msg m = FindMessage(b.GetType(), name, value, hasValue);
			if (m == null) return false;
			IEnumerator e = Call(b, m, value) as IEnumerator;
			if (e != null) b.StartCoroutine(e);
			return true;
		}

		internal static object Call(MonoBehaviour b, Msg m, object value)
		{
			try { return m.method.Invoke(b, m.arg == null ? null : new object[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// A method with one parameter takes a value of its type; one with none takes any message of its name.
		internal static Msg FindMessage(Type type, string name, object value, bool hasValue)
		{
			Dictionary<string, List<Msg>> byName;
			if (!msgCache.TryGetValue(type, out byName)) msgCache[type] = byName = new Dictionary<string, List<Msg>>();
			List<Msg> list;
			if (!byName.TryGetValue(name, out list))
			{
				byName[name] = list = new List<Msg>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
						ParameterInfo[] ps = mi.GetParameters();
						if (ps.Length <= 1) list.Add(new Msg { method = mi, arg = ps.Length == 1 ? ps[0].ParameterType : null });
					}
			}
			if (hasValue)
				foreach (Msg m in list)
					if (m.arg != null && (value == null ? !m.arg.IsValueType : m.arg.IsInstanceOfType(value))) return m;
			foreach (Msg m in list)
				if (m.arg == null) return m;
			return null;
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		/// <summary>
		/// Outside FixedUpdate this stub counts every frame as exactly 1/60 s times timeScale (a
		/// timeScale of 0.5 gives about 0.00833), while Unity measures the real length of the
		/// frame.
		/// </summary>
		public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : (float)(Engine.frameTime * timeScale); } }
		/// <summary>
		/// Unity smooths this value over recent frames, but in this stub it always equals
		/// deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		/// <summary>
		/// Inside FixedUpdate, Unity returns fixedTime here, while this stub always gives the
		/// frame's time, which can be ahead of fixedTime during the fixed steps of that frame.
		/// </summary>
		public static float time { get { return (float)Engine.time; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelTime); } }
		public static int frameCount { get { return Engine.frame; } }
	}
}
