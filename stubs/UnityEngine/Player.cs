// A plain stand-in for the Unity engine: MonoBehaviour, messages, coroutines, Invoke, Time,
// Application and scenes, and Player, the frame loop that a host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives a whole frame each time the host calls Step: Start for behaviours not yet started,
	/// FixedUpdate and physics, Update, due invokes, waiting coroutines, LateUpdate, OnGUI, then
	/// deferred destroys and any pending level load. All state sits in static lists on Player, and
	/// messages reach behaviours by name through a cached reflection lookup.
	/// </summary>
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction { internal bool done; public bool isDone { get { return done; } } }
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
		internal bool finished;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Player.Call(this, methodName, value, true);
			return result is IEnumerator ? StartCoroutine((IEnumerator)result) : null;
		}
		public void Invoke(string methodName, float time) { Player.invokes.Add(new Player.Invocation { target = this, method = methodName, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Player.invokes.Add(new Player.Invocation { target = this, method = methodName, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { Player.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { Player.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return Player.invokes.Exists(i => i.target == this && i.method == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int captureFramerate { get; set; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; }
		public static void LoadLevel(int index) { Player.pendingLevel = index; }
		public static AsyncOperation LoadLevelAsync(int index) { Player.pendingLevel = index; return Player.levelOperation = new AsyncOperation(); }
		/// <summary>
		/// Only writes the URL to the console, unlike Unity, which opens it in the system's
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void CaptureScreenshot(string fileName) { Texture2D.WriteBlankPng(fileName, Screen.width, Screen.height); }
	}

	// The host's handle on the engine: scenes by build index, and one frame at a time.
	public static class Player
	{
		internal class Invocation { public MonoBehaviour target; public string method; public float at; public float repeat; }
		internal static readonly List<GameObject> allObjects = new List<GameObject>();
		internal static readonly List<Component> allComponents = new List<Component>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static int pendingLevel = -1;
		internal static AsyncOperation levelOperation;
		internal static bool building;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>What builds each scene, by build index.</summary>
		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		/// <summary>Seconds of game time one frame takes before timeScale.</summary>
		public static float FrameStep = 0.02f;
		/// <summary>Called after each frame's OnGUI pass, so the host can read what was drawn.</summary>
		public static event Action AfterFrame;

		/// <summary>Drops everything (the last run's objects get no messages) and loads a scene, as a new start of the program does.</summary>
		public static void Boot(int level)
		{
			foreach (GameObject g in allObjects.ToArray()) Kill(g);
			allObjects.Clear(); allComponents.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			Time.time = 0; Time.frameCount = 0; Time.timeScale = 1f; Time.captureFramerate = 0;
			GUI.Reset();
			pendingLevel = -1;
			LoadScene(level);
		}

		/// <summary>Builds objects as a scene would: none wakes until the block ends, and each wakes once
		/// (one that another's OnEnable switched on, or one kept from the last scene, is not woken again).</summary>
		public static void Build(Action build)
		{
			bool was = building;
			building = true;
			try { build(); }
			finally { building = was; }
			if (!was) foreach (GameObject g in allObjects.ToArray()) if (!g.destroyed && g.transform.parent == null && g.activeInHierarchy)
				foreach (Component c in g.GetComponentsInChildren<Component>()) if (!c.awoken) Activate(c);
		}

		public static void Step()
		{
			float dt = (Time.captureFramerate > 0 ? 1f / Time.captureFramerate : FrameStep) * Time.timeScale;
			Time.deltaTime = dt;
			RunStarts();
			// One FixedUpdate pass and one physics step run per frame with the frame's own dt,
			// unlike Unity, which runs them zero or more times a frame on a fixed timestep.
			if (Time.timeScale > 0)
			{
				Broadcast("FixedUpdate");
				// Coroutines waiting on WaitForFixedUpdate resume before the physics step here,
				// unlike Unity, which resumes them after it.
				Resume(c => c.waitingOn is WaitForFixedUpdate);
				Physics.Simulate(dt);
			}
			Time.time += dt;
			Time.frameCount++;
			RunStarts();
			Broadcast("Update");
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.at > Time.time || !invokes.Contains(inv)) continue;
				if (inv.target.destroyed) { invokes.Remove(inv); continue; }
				if (inv.repeat < 0) invokes.Remove(inv); else inv.at += Math.Max(inv.repeat, 0.0001f);
				Call(inv.target, inv.method, null, false);
			}
			Resume(c => c.waitingOn == null || c.waitingOn is WaitForSeconds && Time.time >= c.resumeAt
				|| c.waitingOn is WWW && ((WWW)c.waitingOn).isDone || c.waitingOn is AsyncOperation && ((AsyncOperation)c.waitingOn).isDone
				|| c.waitingOn is Coroutine && ((Coroutine)c.waitingOn).finished);
			Broadcast("LateUpdate");
			GUI.BeginPass();
			// OnGUI runs once per frame here, unlike Unity, which can call it several times a
			// frame, once per GUI event.
			Broadcast("OnGUI");
			GUI.EndPass();
			Resume(c => c.waitingOn is WaitForEndOfFrame);
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				foreach (GameObject g in allObjects.ToArray()) if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
				LoadScene(level);
				if (levelOperation != null) { levelOperation.done = true; levelOperation = null; }
			}
			if (AfterFrame != null) AfterFrame();
		}

		/// <summary>Sends OnApplicationQuit to every behaviour, as closing the program does.</summary>
		public static void Quit() { foreach (Component c in allComponents.ToArray()) if (c is MonoBehaviour) SendTo(c, "OnApplicationQuit", null); }

		static void LoadScene(int level)
		{
			Action build;
			Application.loadedLevel = level;
			if (!Scenes.TryGetValue(level, out build)) { Console.WriteLine("Level " + level + " is missing"); return; }
			Build(build);
		}

		internal static IEnumerable<T> Live<T>()
		{
			foreach (Component c in allComponents.ToArray())
				if (c is T && !c.destroyed && c.owner.activeInHierarchy) yield return (T)(object)c;
		}

		static void RunStarts()
		{
			foreach (Component c in allComponents.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.started || !b.awoken || b.destroyed || !b.enabled || !b.owner.activeInHierarchy) continue;
				b.started = true;
				SendTo(b, "Start", null);
			}
		}

		static void Broadcast(string message)
		{
			foreach (Component c in allComponents.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.started && !b.destroyed && b.enabled && b.owner.activeInHierarchy) SendTo(b, message, null);
			}
		}

		// Awake and OnEnable for every component of this object and its active children.
		internal static void Activate(Component c)
		{
			if (c.destroyed || !c.owner.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; SendTo(c, "Awake", null); }
			if (c is Behaviour && ((Behaviour)c).enabled && !c.destroyed) SendTo(c, "OnEnable", null);
		}
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.GetComponentsInChildren<Component>()) Activate(c);
		}

		/// <summary>Sends a message to every enabled behaviour on the object, as the engine does for physics events.</summary>
		internal static void SendMessage(GameObject g, string message, object arg)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed && g.activeInHierarchy) SendTo(c, message, arg);
		}

		internal static void SendTo(Component c, string message, object arg) { Call(c, message, arg, false); }

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			return methods[key] = found;
		}

		internal static object Call(Component c, string name, object arg, bool coroutine)
		{
			if (c.GetType().Namespace == "UnityEngine") return null;
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) { if (coroutine) Debug.LogError("Coroutine '" + name + "' couldn't be started"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
			// An exception from a message or an Invoke is wrapped and thrown out of Step, unlike
			// Unity, which logs it and goes on with the frame.
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { throw new Exception(c.GetType().Name + "." + name + ": " + e.InnerException.Message, e.InnerException); }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines) if (c.owner == owner) c.finished = true;
			coroutines.RemoveAll(c => c.owner == owner);
		}

		static void Resume(Predicate<Coroutine> ready)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.finished || !coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) { c.finished = true; coroutines.Remove(c); continue; }
				if (ready(c)) Advance(c);
			}
		}

		// Runs a coroutine to its next yield; a yielded IEnumerator runs nested.
		static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				// A coroutine that throws is ended and its exception is thrown on to the caller,
				// unlike Unity, which logs it.
				try { more = top.MoveNext(); }
				catch (Exception e) { c.finished = true; coroutines.Remove(c); throw new Exception(c.owner.GetType().Name + " coroutine: " + e.Message, e); }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.waitingOn = y is int || y is float ? null : y;
				if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			c.finished = true;
			coroutines.Remove(c);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				// Only OnDisable is sent when an object goes, and no behaviour receives OnDestroy,
				// unlike Unity.
				foreach (Behaviour b in g.ActiveBehaviours()) SendTo(b, "OnDisable", null);
				List<Transform> all = new List<Transform>();
				g.Collect(all, true);
				foreach (Transform t in all) Kill(t.gameObject);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				return;
			}
			Component c = o as Component;
			if (c != null)
			{
				if (c is Behaviour && ((Behaviour)c).enabled && c.awoken && c.owner.activeInHierarchy) SendTo(c, "OnDisable", null);
				c.destroyed = true;
				c.owner.components.Remove(c);
				allComponents.Remove(c);
				if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c); invokes.RemoveAll(i => i.target == c); }
				return;
			}
			o.destroyed = true;
		}

		static void Kill(GameObject g)
		{
			if (g.destroyed) return;
			foreach (Component c in g.components.ToArray())
			{
				c.destroyed = true;
				allComponents.Remove(c);
				if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c); invokes.RemoveAll(i => i.target == c); }
			}
			g.destroyed = true;
			allObjects.Remove(g);
		}
	}

}
