// Stand-in for the Unity engine (not rebuilt): touch and key input, fed by the host (one finger).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		enum Kind { Down, Move, Up }

		// Host events wait in a queue; each frame takes the next touch event, so a down and an up both get a frame of their own.
		static readonly Queue<KeyValuePair<Kind, Vector2>> events = new Queue<KeyValuePair<Kind, Vector2>>();
		static readonly HashSet<string> keysQueued = new HashSet<string>(), keysDown = new HashSet<string>();
		static bool touching;
		static Touch touch;

		public static Touch[] touches { get { return touching ? new[] { touch } : new Touch[0]; } }
		public static int touchCount { get { return touching ? 1 : 0; } }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }

		// Host API: positions in pixels from the bottom left.
		public static void TouchDown(Vector2 position) { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Down, position)); }
		public static void TouchMove(Vector2 position) { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Move, position)); }
		public static void TouchUp() { events.Enqueue(new KeyValuePair<Kind, Vector2>(Kind.Up, Vector2.zero)); }
		public static void KeyDown(string name) { keysQueued.Add(name); }

		internal static void Reset()
		{
			events.Clear();
			keysQueued.Clear();
			keysDown.Clear();
			touching = false;
		}

		internal static void BeginFrame()
		{
			keysDown.UnionWith(keysQueued);
			keysQueued.Clear();
			if (events.Count == 0) return;
			var e = events.Dequeue();
			if (e.Key == Kind.Down)
			{
				touching = true;
				touch = new Touch { position = e.Value, deltaPosition = Vector2.zero, phase = TouchPhase.Began };
			}
			else if (touching && e.Key == Kind.Move)
			{
				touch.deltaPosition = e.Value - touch.position;
				touch.deltaTime = Time.deltaTime;
				touch.position = e.Value;
				touch.phase = TouchPhase.Moved;
			}
			else if (touching && e.Key == Kind.Up)
			{
				touch.deltaPosition = Vector2.zero;
				touch.phase = TouchPhase.Ended;
			}
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			if (touch.phase == TouchPhase.Ended) touching = false;
			touch.deltaPosition = Vector2.zero;
			touch.phase = TouchPhase.Stationary;
		}
	}
}
