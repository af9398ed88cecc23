// Stand-in for the Unity engine's legacy Animation: named clips with a length whose states advance in time; nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public float weight = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();
		int seenFrame = -2;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states)
					if (s.name == name) return s;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null)
			{
				s = new AnimationState();
				s.name = newName;
				states.Add(s);
			}
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
		}

		// Scene setup: adds a clip of that name and length.
		public AnimationClip AddClip(string name, float length, WrapMode wrap = WrapMode.Default)
		{
			AnimationClip c = new AnimationClip();
			c.name = name;
			c.length = length;
			c.wrapMode = wrap;
			AddClip(c, name);
			return c;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states)
					if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		// Stops the other states; a state already playing carries on from its time.
		public bool Play(string animation)
		{
			seenFrame = Time.frameCount;
			AnimationState s = this[animation];
			if (s == null && clip != null && clip.name == animation)
			{
				AddClip(clip, animation);
				s = this[animation];
			}
			if (s == null)
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in states)
				if (o != s) StopState(o);
			s.enabled = true;
			return true;
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		public IEnumerator GetEnumerator()
		{
			return states.GetEnumerator();
		}

		// The default clip starts when the object has just come on (no update last frame and no
		// Play since). Once/Default stops and rewinds at the end (the start when running
		// backwards), ClampForever holds at the end, Loop and PingPong run on.
		protected internal override void EngineUpdate()
		{
			if (seenFrame < Time.frameCount - 1 && playAutomatically) Play();
			seenFrame = Time.frameCount;
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong) continue;
				if (s.speed >= 0f ? s.time < s.length : s.time > 0f) continue;
				if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
				else StopState(s);
			}
		}
	}
}
