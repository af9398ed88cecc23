// Stand-in for the Unity engine's Shader, Material, renderers and ParticleSystem: holders of what is set, nothing drawn.
using System;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, whose Shader.Find returns null
		/// for a name it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		internal Renderer owner;

		public Material(Shader shader) { this.shader = shader; }

		/// <summary>
		/// This stub copies only the shader, colour, main texture and name, while Unity's Material
		/// copy constructor copies all of the source material's properties.
		/// </summary>
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			name = source.name;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];

		public Material sharedMaterial {
			get { return mats.Length > 0 ? mats[0] : null; }
			set {
				if (mats.Length == 0)
					mats = new Material[1];
				mats[0] = value;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])mats.Clone(); }
			set { mats = (Material[])value.Clone(); }
		}

		// Like Unity, the first get gives this renderer its own copy of the shared material.
		public Material material {
			get {
				if (mats.Length == 0)
					mats = new Material[1];
				return Own(0);
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < mats.Length; i++)
					Own(i);
				return (Material[])mats.Clone();
			}
			set { sharedMaterials = value; }
		}

		Material Own(int i)
		{
			Material m = mats[i];
			if (m != null && m.owner == this)
				return m;
			m = m != null ? new Material(m) : new Material(Shader.Find("Diffuse"));
			m.name += " (Instance)";
			m.owner = this;
			mats[i] = m;
			return m;
		}

		// The world box of a unit mesh at the object's position and scale.
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer {}

	public class ParticleSystemRenderer : Renderer {}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
	}

	// A Play lasts duration seconds of game time, then stops unless it loops.
	public class ParticleSystem : Component
	{
		public bool loop = true;
		public float duration = 1f;
		public float emissionRate = 10f;
		public float time;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren)) {
				if (!p.playing)
					p.time = 0f;
				p.playing = true;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				p.playing = false;
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}

		protected internal override void EngineUpdate()
		{
			if (!playing)
				return;
			time += Time.deltaTime;
			if (time < duration)
				return;
			if (loop)
				time = duration > 0f ? time % duration : 0f;
			else {
				time = duration;
				playing = false;
			}
		}
	}
}
