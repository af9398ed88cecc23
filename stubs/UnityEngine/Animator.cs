// Stand-in for the Unity engine's Animator: parameters and a one-layer state machine (states with a length, transitions on parameters or at a state's end) that the prefab sets up.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime;
		public float length;
		public bool loop;
	}

	public class Animator : Behaviour
	{
		class State { public string name; public float length; public bool loop; public float turn; }
		class Param { public string name; public float value; }
		class Transition { public int from, to; public float duration; public string[] conditions; }

		public float speed = 1f;
		List<State> states = new List<State>();
		List<Transition> transitions = new List<Transition>();
		List<Param> parameters = new List<Param>();
		int current, next = -1;
		float time, nextTime, transitionTime, transitionDuration;

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		// Scene setup: the first state added is the default one. turn: the degrees about y that its clip
		// turns this object over its length (root motion).
		public void AddState(string name, float length, bool loop, float turn = 0f)
		{
			State s = new State();
			s.name = name;
			s.length = length;
			s.loop = loop;
			s.turn = turn;
			states.Add(s);
		}

		void RootMotion(State s, float t, float dt)
		{
			if (s.turn != 0f && s.length > 0f)
				transform.Rotate(0f, s.turn * (Mathf.Min(t, s.length) - Mathf.Min(t - dt, s.length)) / s.length, 0f, Space.World);
		}

		// Scene setup: duration in seconds; every condition must hold. A condition is "Name" (bool set),
		// "!Name" (bool clear), "Name>v" or "Name<v" (float),
		// "Name=v" (int), or "exitTime" (the source state has reached its end).
		public void AddTransition(string from, string to, float duration, params string[] conditions)
		{
			Transition t = new Transition();
			t.from = StateIndex(from);
			t.to = StateIndex(to);
			t.duration = duration;
			t.conditions = conditions;
			transitions.Add(t);
		}

		int StateIndex(string name)
		{
			for (int i = 0; i < states.Count; i++)
				if (states[i].name == name) return i;
			throw new System.ArgumentException("No animator state " + name);
		}

		Param GetParam(string name)
		{
			foreach (Param p in parameters)
				if (p.name == name) return p;
			Param n = new Param();
			n.name = name;
			parameters.Add(n);
			return n;
		}

		public void SetBool(string name, bool value) { GetParam(name).value = value ? 1f : 0f; }
		public void SetFloat(string name, float value) { GetParam(name).value = value; }
		public void SetInteger(string name, int value) { GetParam(name).value = value; }
		public bool GetBool(string name) { return GetParam(name).value != 0f; }
		public float GetFloat(string name) { return GetParam(name).value; }
		public int GetInteger(string name) { return (int)GetParam(name).value; }

		public bool IsInTransition(int layerIndex)
		{
			return next >= 0;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			if (states.Count == 0) return info;
			State s = states[current];
			info.nameHash = StringToHash("Base Layer." + s.name);
			info.length = s.length;
			info.loop = s.loop;
			info.normalizedTime = s.length > 0f ? time / s.length : 0f;
			return info;
		}

		bool Holds(string c)
		{
			if (c == "exitTime") return time >= states[current].length;
			if (c.StartsWith("!")) return !GetBool(c.Substring(1));
			int i = c.IndexOfAny(new char[] { '>', '<', '=' });
			if (i < 0) return GetBool(c);
			float v = float.Parse(c.Substring(i + 1), System.Globalization.CultureInfo.InvariantCulture);
			float p = GetFloat(c.Substring(0, i));
			return c[i] == '>' ? p > v : c[i] == '<' ? p < v : (int)p == (int)v;
		}

		// Time runs on; outside a transition the first one whose conditions hold starts, and
		// when its duration has passed its target becomes the current state.
		protected internal override void EngineUpdate()
		{
			if (states.Count == 0) return;
			float dt = Time.deltaTime * speed;
			time += dt;
			RootMotion(states[current], time, dt);
			if (next >= 0)
			{
				nextTime += dt;
				RootMotion(states[next], nextTime, dt);
				transitionTime += dt;
				if (transitionTime < transitionDuration) return;
				current = next;
				time = nextTime;
				next = -1;
				return;
			}
			foreach (Transition t in transitions)
			{
				if (t.from != current) continue;
				bool ok = true;
				foreach (string c in t.conditions)
					ok = ok && Holds(c);
				if (!ok) continue;
				next = t.to;
				nextTime = transitionTime = 0f;
				transitionDuration = t.duration;
				if (t.duration <= 0f)
				{
					current = next;
					time = 0f;
					next = -1;
				}
				return;
			}
		}
	}
}
