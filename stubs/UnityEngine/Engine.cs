// Stand-in for the Unity engine (not rebuilt): the player loop driven by the host, messages, coroutines, Destroy and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static readonly List<Exception> errors = new List<Exception>();
		public static bool Started { get; private set; }
		public static IEnumerable<GameObject> Objects { get { return objects; } }

		public static GameObject Prefab(string name, GameObject parent = null)
		{
			var g = new GameObject(name, true);
			if (parent != null) g.transform.Attach(parent.transform);
			return g;
		}

		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			errors.Clear();
			Started = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Random.InitState(1);
		}

		public static void Frame()
		{
			if (!Started)
			{
				Started = true;
				foreach (Component c in Snapshot()) Awake(c);
			}
			Input.BeginFrame();
			RunStarts();
			// FixedUpdate runs exactly once per frame here, while Unity may run it zero or several
			// times in a frame to keep a fixed step.
			Run("FixedUpdate");
			RunStarts();
			Run("Update");
			Run("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is called once per frame here; Unity calls it several times per frame, once
			// for each GUI event such as layout, repaint and input.
			foreach (MonoBehaviour b in Behaviours())
				if (Ready(b)) { GUI.BeginCall(); Call(b, "OnGUI"); }
			GUI.EndFrame();
			ResumeCoroutines();
			ProcessDestroys();
			Input.EndFrame();
			Time.Advance();
		}

		internal static void AddObject(GameObject g) { objects.Add(g); }

		static List<Component> Snapshot() { return objects.ToList().SelectMany(o => o.components.ToList()).ToList(); }
		static IEnumerable<MonoBehaviour> Behaviours() { return Snapshot().OfType<MonoBehaviour>(); }
		static bool Ready(MonoBehaviour b) { return !b.destroyed && b.go.live && b.enabled && b.started; }

		internal static void Awake(Component c)
		{
			c.awoken = true;
			if (c is MonoBehaviour) Call(c, "Awake");
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started || !b.awoken || !b.enabled || b.destroyed || !b.go.live) continue;
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
			}
		}

		static void Run(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (Ready(b)) Call(b, message);
		}

		// The message is looked up by name from the most derived type down; the first one found is invoked.
		static object Call(Component c, string message)
		{
			MethodInfo m = FindMessage(c.GetType(), message);
			if (m == null) return null;
			try { return m.Invoke(c, null); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		static MethodInfo FindMessage(Type type, string message)
		{
			if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
			for (Type t = type; t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return messages[(type, message)] = found;
		}

		internal static void Report(Exception e)
		{
			Console.WriteLine("Exception: " + e);
			errors.Add(e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			co.Step();
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner.destroyed) co.done = true;
				else if (co.Ready) co.Step();
				// Like Unity, a coroutine waiting for one that has just finished goes on at once.
				for (Coroutine c = co; c.done && c.waitedBy != null && !c.waitedBy.done && !c.waitedBy.owner.destroyed && c.waitedBy.Ready; c = c.waitedBy) c.waitedBy.Step();
			}
			coroutines.RemoveAll(co => co.done);
		}

		internal static void QueueDestroy(Object obj, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, at)); }

		// A small tolerance, so that steps of 0.02 reach 0.1 after five frames despite float rounding.
		internal static bool Reached(float at) { return Time.time >= at - 1e-5f; }

		// Due destroys, including those that OnDestroy asks for meanwhile.
		static void ProcessDestroys()
		{
			for (int i = destroyQueue.FindIndex(e => Reached(e.Value)); i >= 0; i = destroyQueue.FindIndex(e => Reached(e.Value)))
			{
				Object obj = destroyQueue[i].Key;
				destroyQueue.RemoveAt(i);
				DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				List<GameObject> tree = g.GetComponentsInChildren(typeof(Transform)).Select(t => t.gameObject).ToList();
				foreach (Component c in tree.SelectMany(o => o.components.ToList()))
					if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
				foreach (GameObject o in tree)
				{
					o.destroyed = true;
					foreach (Component c in o.components) c.destroyed = true;
					objects.Remove(o);
				}
				g.transform.Detach();
			}
			else if (obj is Component c)
			{
				if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			}
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime { get; set; }
		/// <summary>
		/// Always equals fixedDeltaTime here, so it neither varies between frames nor follows
		/// timeScale, as Unity's deltaTime does.
		/// </summary>
		public static float deltaTime { get { return fixedDeltaTime; } }
		public static float timeScale { get; set; }
		static double gameTime, realTime;
		public static float time { get { return (float)gameTime; } }
		public static float realtimeSinceStartup { get { return (float)realTime; } }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			fixedDeltaTime = 0.02f;
			timeScale = 1;
			gameTime = 0;
			realTime = 0;
			frameCount = 0;
		}

		internal static void Advance()
		{
			frameCount++;
			// Game time grows by deltaTime whatever the timeScale, so a timeScale of 0 does not
			// halt Time.time here as it does in Unity.
			gameTime += deltaTime;
			// realtimeSinceStartup is worked out here from the frame steps divided by timeScale,
			// not read from a clock as in Unity.
			realTime += timeScale > 0 ? deltaTime / timeScale : deltaTime;
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: a stack of iterators (nested IEnumerators run as sub-coroutines) and what it waits for.
	public class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Coroutine waitedBy;
		object waitingFor;
		int yieldFrame;
		float resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		// Resumed in a later frame than it yielded in, once what it waits for is over.
		internal bool Ready
		{
			get
			{
				if (Time.frameCount <= yieldFrame) return false;
				if (waitingFor is WaitForSeconds) return Engine.Reached(resumeTime);
				if (waitingFor is Coroutine c) return c.done;
				return true;
			}
		}

		internal void Step()
		{
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator sub) { stack.Push(sub); continue; }
				waitingFor = y;
				yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				if (y is Coroutine c) c.waitedBy = this;
				return;
			}
			done = true;
		}
	}
}
