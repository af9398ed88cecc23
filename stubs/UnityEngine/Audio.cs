// Stand-in for the Unity engine's audio: AudioSource plays a clip for its length (or loops) and records each clip it starts; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		// Clip names in the order they started, for the player's screen.
		public static List<string> played = new List<string>();

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;
		public bool loop;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float maxDistance = 500f;
		bool playing;
		int seenFrame = -2;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			seenFrame = Time.frameCount;
			if (clip == null) return;
			time = 0f;
			playing = true;
			played.Add(clip.name);
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		// playOnAwake starts the clip when the object has just come on (no update last frame and
		// no Play since).
		protected internal override void EngineUpdate()
		{
			if (seenFrame < Time.frameCount - 1 && playOnAwake) Play();
			seenFrame = Time.frameCount;
			float dt = Time.deltaTime * Mathf.Abs(pitch);
			if (!playing) return;
			time += dt;
			float len = clip != null ? clip.length : 0f;
			if (time < len) return;
			if (loop && len > 0f) time %= len;
			else Stop();
		}
	}
}
