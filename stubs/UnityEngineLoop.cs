// Stand-in for the Unity engine's player loop, scene loading, time, input, triggers and the
// Application/Screen/SystemInfo/Debug statics. The host (host/) registers the scene builders and
// drives Engine.Frame with the player's taps, drags and keys. Destroying an object sends OnDisable
// and OnDestroy to all of its scripts before any of them reads as destroyed, as Unity does, and the
// plug-in stand-ins hand their answers to the game at the start of a later frame.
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
		public const float FrameTime = 1f / 60f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> toWake = new List<MonoBehaviour>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Action> later = new List<Action>();
		static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool building;
		static int frameCount;
		static string pendingScene;
		static AsyncOperation pendingOperation;

		/// <summary>A tap waiting for the GUI: taken by the first enabled Button that holds it.</summary>
		internal static Vector3? pendingTap;

		public static void RegisterScene(string name, Action builder) { if (!scenes.ContainsKey(name)) sceneOrder.Add(name); scenes[name] = builder; }

		/// <summary>Forgets every object and starts time, input and the GUI anew; for a new run in the same process (tests).</summary>
		public static void Reset()
		{
			objects.Clear(); toWake.Clear(); toDestroy.Clear(); coroutines.Clear(); touching.Clear(); later.Clear();
			pendingScene = null; pendingOperation = null; pendingTap = null;
			Time.Reset(); Input.Reset(); GUI.Reset(); Application.Reset();
			Random.source = new System.Random(1);
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		/// <summary>The scene's active objects, as a copy that the caller may outlive changes to.</summary>
		public static List<GameObject> LiveObjects() { return objects.Where(g => g.activeInHierarchy).ToList(); }

		internal static void Created(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (building) toWake.Add(b);
			else Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.awoken || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Invoke(b, "Awake");
			if (b.enabled && !b.destroyed) Invoke(b, "OnEnable");
		}

		/// <summary>Calls a message by name, whatever its visibility; an exception is logged, as Unity does.</summary>
		internal static void Invoke(MonoBehaviour b, string name, params object[] args)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name, args.Length), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= args.Length);
				methods[(type, name, args.Length)] = m;
			}
			if (m == null) return;
			try
			{
				if (m.Invoke(b, args.Take(m.GetParameters().Length).ToArray()) is IEnumerator routine) StartCoroutine(b, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log("Exception in " + type.Name + "." + name + ": " + e.InnerException);
			}
		}

		internal static void QueueDestroy(Object o) { toDestroy.Add(o); }

		/// <summary>Runs an action at the start of the next frame, as an outside service's answer that comes later.</summary>
		internal static void Later(Action action) { later.Add(action); }

		static void FlushDestroy()
		{
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (o.destroyed) continue;
				if (o is GameObject go)
				{
					foreach (Transform child in go.transform) toDestroy.Add(child.gameObject);
					// As in Unity, the object's components are all still there while its scripts' OnDestroy runs.
					foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>().ToList()) SendDestroy(b);
					foreach (Component c in go.components) c.destroyed = true;
					go.destroyed = true;
					objects.Remove(go);
				}
				else if (o is Component c)
				{
					if (c is MonoBehaviour b) SendDestroy(b);
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
		}

		static void SendDestroy(MonoBehaviour b)
		{
			if (!b.awoken) return;
			if (b.enabled) Invoke(b, "OnDisable");
			Invoke(b, "OnDestroy");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, frame = frameCount };
			if (Step(c)) coroutines.Add(c);
			return c;
		}

		/// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
		static bool Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.Log("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
				return false;
			}
			if (c.routine.Current is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
			return true;
		}

		static bool Ready(Coroutine c)
		{
			object y = c.routine.Current;
			if (y is WaitForSeconds) return Time.time >= c.waitUntil;
			if (y is WWW www) return www.isDone;
			if (y is AsyncOperation op) return op.isDone;
			return true;
		}

		internal static void LoadLevel(string name, AsyncOperation operation)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.Log("Scene '" + name + "' is not part of the project; the game stays where it is.");
				return;
			}
			pendingScene = name;
			pendingOperation = operation;
		}

		/// <summary>Destroys what DontDestroyOnLoad did not keep, then builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToList())
				if (!Root(go).keep) QueueDestroy(go);
			FlushDestroy();
			touching.Clear();
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Debug.Log("[scene] " + name + " loaded");
			List<MonoBehaviour> woken = toWake.ToList();
			toWake.Clear();
			foreach (MonoBehaviour b in woken) Wake(b);
		}

		static GameObject Root(GameObject go) { return go.transform.parent == null ? go : Root(go.transform.parent.gameObject); }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return LiveObjects().SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
		}

		/// <summary>One frame: Start, Update, coroutines, triggers, OnGUI (a tap's pass, then the drawn pass), then a pending scene load.</summary>
		public static void Frame()
		{
			frameCount++;
			Time.Advance();
			List<Action> answers = later.ToList();
			later.Clear();
			answers.ForEach(a => a());
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				Invoke(b, "Start");
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started && !b.destroyed)) Invoke(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (c.frame != frameCount && Ready(c) && !Step(c)) coroutines.Remove(c);
			}
			FlushDestroy();
			CheckTriggers();
			List<MonoBehaviour> gui = Behaviours().OrderBy(b => b.guiDepth).ToList();
			if (pendingTap != null) GuiPass(gui, false);
			pendingTap = null;
			GUI.drawn.Clear();
			GuiPass(gui, true);
			FlushDestroy();
			Input.EndFrame();
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				LoadScene(name);
				if (op != null) op.isDone = true;
			}
		}

		static void GuiPass(List<MonoBehaviour> gui, bool record)
		{
			GUI.recording = record;
			foreach (MonoBehaviour b in gui.Where(b => !b.destroyed))
			{
				GUI.BeginScript();
				Invoke(b, "OnGUI");
				b.guiDepth = GUI.depth;
			}
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 ca = a.transform.position + a.center, sa = Vector3.Scale(a.size, a.transform.localScale) * 0.5f;
			Vector3 cb = b.transform.position + b.center, sb = Vector3.Scale(b.size, b.transform.localScale) * 0.5f;
			return Math.Abs(ca.x - cb.x) < sa.x + sb.x && Math.Abs(ca.y - cb.y) < sa.y + sb.y && Math.Abs(ca.z - cb.z) < sa.z + sb.z;
		}

		static void CheckTriggers()
		{
			List<BoxCollider> all = LiveObjects().SelectMany(g => g.GetComponents<BoxCollider>()).ToList();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					BoxCollider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject) continue;
					bool now = Overlap(a, b), was = touching.Contains((a, b));
					if (now == was) continue;
					if (now) touching.Add((a, b)); else touching.Remove((a, b));
					string message = now ? "OnTriggerEnter" : "OnTriggerExit";
					a.gameObject.SendMessage(message, b);
					b.gameObject.SendMessage(message, a);
				}
			touching.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
		}

		/// <summary>A tap at a GUI point (top-left origin): pressed in one frame, released after it.</summary>
		public static void Tap(float x, float y)
		{
			Input.SetPointer(x, y, true, true);
			pendingTap = new Vector3(x, y, 0);
			Frame();
			Input.SetPointer(x, y, false, false);
		}

		/// <summary>Sends OnMouseUp to a scene object, as a tap on it would.</summary>
		public static bool Click(string objectName)
		{
			GameObject go = GameObject.Find(objectName);
			if (go) go.SendMessage("OnMouseUp");
			return go;
		}

		/// <summary>Sends a message to every script in the scene (OnApplicationPause and the like).</summary>
		public static void Broadcast(string message, object value)
		{
			foreach (GameObject go in LiveObjects()) go.SendMessage(message, value);
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		internal static void Reset() { timeScale = 1; time = deltaTime = realtimeSinceStartup = 0; }
		internal static void Advance()
		{
			realtimeSinceStartup += Engine.FrameTime;
			deltaTime = Engine.FrameTime * timeScale;
			time += deltaTime;
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		/// <summary>One stable id for this machine, read once.</summary>
		public static readonly string deviceUniqueIdentifier = MachineId();
		static string MachineId()
		{
			string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			return id.Length > 0 ? id : Environment.MachineName;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static bool quitRequested { get; private set; }
		static string dataPath;
		/// <summary>Beside the program unless the host or a test names another folder.</summary>
		public static string persistentDataPath
		{
			get { return dataPath ?? Path.Combine(AppContext.BaseDirectory, "persistent"); }
			set { dataPath = value; }
		}
		internal static void Reset() { quitRequested = false; loadedLevelName = null; }

		public static void LoadLevel(string name) { Engine.LoadLevel(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.LoadLevel(name, op);
			return op;
		}
		public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }
		public static void Quit()
		{
			Debug.Log("[Application.Quit]");
			PlayerPrefs.Save();
			quitRequested = true;
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; private set; }
		static bool down, held;
		/// <summary>A key press lasts this many frames (a tenth of a second), as a finger's does.</summary>
		const int PressFrames = 6;
		/// <summary>Each held key with the frames it is still held for.</summary>
		static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
		internal static void Reset() { down = held = false; keys.Clear(); }

		/// <summary>Puts the pointer at a GUI point (top-left origin); pressed marks this frame's press.</summary>
		public static void SetPointer(float x, float y, bool pressed, bool holding)
		{
			mousePosition = new Vector3(x, Screen.height - y, 0);
			down = pressed;
			held = holding;
		}
		public static void Press(KeyCode key) { keys[key] = PressFrames; }
		internal static void EndFrame()
		{
			down = false;
			foreach (KeyCode key in keys.Keys.ToList())
				if (--keys[key] == 0) keys.Remove(key);
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetKey(KeyCode key) { return keys.ContainsKey(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.TryGetValue(key, out int left) && left == PressFrames; }
	}

	public static class Debug
	{
		/// <summary>Every line the game and the stand-ins logged, in order.</summary>
		public static readonly List<string> lines = new List<string>();
		public static bool echo = true;
		public static void Log(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lines.Add(text);
			if (echo) Console.WriteLine(text);
		}
	}
}
