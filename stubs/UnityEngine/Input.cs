// Stand-in for the Unity engine's Input: touches and keys fed by the host a frame ahead.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
	}

	public static class Input
	{
		class Finger
		{
			public bool down, ended;
			public Vector2 pos;
			public Queue<KeyValuePair<int, Vector2>> events = new Queue<KeyValuePair<int, Vector2>>();
		}

		static SortedDictionary<int, Finger> fingers = new SortedDictionary<int, Finger>();
		static Touch[] current = new Touch[0];
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		internal static void Reset()
		{
			fingers.Clear();
			current = new Touch[0];
			pressed.Clear();
			held.Clear();
			down.Clear();
		}

		// kind: 0 down, 1 move, 2 up.
		internal static void Feed(int finger, int kind, Vector2 pos)
		{
			Finger f;
			if (!fingers.TryGetValue(finger, out f)) fingers[finger] = f = new Finger();
			f.events.Enqueue(new KeyValuePair<int, Vector2>(kind, pos));
		}

		// Each frame a finger takes its next down, all its queued moves, or its up (one frame after the last move).
		internal static void NextFrame()
		{
			List<Touch> list = new List<Touch>();
			foreach (KeyValuePair<int, Finger> kv in new List<KeyValuePair<int, Finger>>(fingers))
			{
				Finger f = kv.Value;
				if (f.ended) { f.ended = f.down = false; }
				// tapCount is always 1 in this stub, unlike Unity, which counts quick successive
				// taps at the same spot.
				Touch t = new Touch { fingerId = kv.Key, tapCount = 1, deltaTime = Time.deltaTime };
				if (!f.down)
				{
					while (f.events.Count > 0 && f.events.Peek().Key != 0) f.events.Dequeue();
					if (f.events.Count == 0) { fingers.Remove(kv.Key); continue; }
					f.pos = f.events.Dequeue().Value;
					f.down = true;
					t.phase = TouchPhase.Began;
				}
				else
				{
					Vector2 start = f.pos;
					bool moved = false;
					while (f.events.Count > 0 && f.events.Peek().Key == 0) f.events.Dequeue();
					while (f.events.Count > 0 && f.events.Peek().Key == 1) { f.pos = f.events.Dequeue().Value; moved = true; }
					if (!moved && f.events.Count > 0) { f.events.Dequeue(); f.ended = true; }
					t.phase = f.ended ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
					t.deltaPosition = f.pos - start;
				}
				t.position = f.pos;
				list.Add(t);
			}
			current = list.ToArray();
			down = new HashSet<KeyCode>(pressed);
			down.ExceptWith(held);
			held = pressed;
			pressed = new HashSet<KeyCode>();
		}

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}
}
