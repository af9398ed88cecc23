// Stand-in for the Unity engine's Resources, TextAsset and WWW: prefabs from [Prefab] methods, files from Resources/, local files by URL.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// [Prefab] path, else Resources/path.png (Texture2D), .xml/.txt/.bytes (TextAsset), else a sound placeholder for Audio/...
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (cache.TryGetValue(path, out o) && o)
				return systemTypeInstance.IsInstanceOfType(o) ? o : null;
			o = null;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject))) o = Engine.BuildPrefab(path);
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (o == null && systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png"))
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(File.ReadAllBytes(file + ".png"));
				o = t;
			}
			if (o == null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new string[] { ".xml", ".txt", ".bytes" })
					if (File.Exists(file + ext)) { o = new TextAsset(File.ReadAllBytes(file + ext)); break; }
			// Returns a one-second AudioClip for any Audio/ path, or for any request of type
			// AudioClip, even when no sound file exists; Unity's Resources.Load returns null for
			// an asset it cannot find.
			if (o == null && systemTypeInstance.IsAssignableFrom(typeof(AudioClip))
				&& (path.StartsWith("Audio/", StringComparison.OrdinalIgnoreCase) || systemTypeInstance == typeof(AudioClip)))
				o = new AudioClip { length = 1f };
			if (o == null) return null;
			o.name = last;
			cache[path] = o;
			return o;
		}

		/// <summary>
		/// Does nothing here, unlike Unity, where it unloads unreferenced assets.
		/// </summary>
		public static void UnloadUnusedAssets() {}
	}

	public class TextAsset : Object
	{
		byte[] data;

		public TextAsset(byte[] data) { this.data = data; }

		public byte[] bytes { get { return data; } }

		public string text { get { using (StreamReader r = new StreamReader(new MemoryStream(data))) return r.ReadToEnd(); } }
	}

	// Reads file:// URLs and plain paths; done by the next frame. Dispose lets go of what it read.
	public class WWW : IDisposable
	{
		readonly string address;
		byte[] data;
		readonly string err;
		readonly int frame;

		public WWW(string url)
		{
			address = url;
			frame = Engine.frame;
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			string bare = path.TrimStart('/');
			if (bare.Length > 1 && bare[1] == ':') path = bare;
			else if (path.StartsWith("//")) path = "/" + bare;
			try { data = File.ReadAllBytes(path); }
			catch (Exception e) { err = e.Message; }
		}

		public string url { get { return address; } }
		public bool isDone { get { return Engine.frame > frame; } }
		public string error { get { return err; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return data == null ? "" : new TextAsset(data).text; } }

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (data != null) tex.LoadImage(data);
		}

		public void Dispose() { data = null; }
	}
}
