// Stand-in for the Unity engine's Texture, Texture2D and RenderTexture: pixel arrays (row 0 at the bottom), PNG in and out.
using System;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal Color[] pixels = new Color[0];

		public int width { get; protected set; }
		public int height { get; protected set; }

		internal void Fill(Color c)
		{
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = c;
		}
	}

	public class Texture2D : Texture
	{
		TextureFormat fmt;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {}

		/// <summary>
		/// mipmap is ignored and no mip levels are kept, unlike Unity, which builds a mip chain
		/// when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			fmt = format;
			Init(width, height);
		}

		public TextureFormat format { get { return fmt; } }

		void Init(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
			Fill(Stored(Color.clear));
		}

		// A format without alpha reads back opaque.
		Color Stored(Color c)
		{
			if (fmt == TextureFormat.RGB24)
				c.a = 1f;
			return c;
		}

		// Out-of-range coordinates repeat, as with the default wrap mode.
		int Index(int x, int y)
		{
			x %= width;
			y %= height;
			return (y < 0 ? y + height : y) * width + (x < 0 ? x + width : x);
		}

		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { pixels[Index(x, y)] = Stored(c); }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		/// <summary>
		/// Empty, since pixels are read and written straight from the array; in Unity, Apply
		/// uploads pixel changes to the GPU.
		/// </summary>
		public void Apply() {}

		// Reads RenderTexture.active, or the screen (the main camera's background colour) when none is active.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			RenderTexture rt = RenderTexture.active;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			Camera cam = rt != null ? null : Camera.main;
			Color screen = cam != null ? cam.backgroundColor : Color.black;
			int sx0 = (int)source.x, sy0 = (int)source.y;
			for (int j = 0; j < (int)source.height; j++) {
				for (int i = 0; i < (int)source.width; i++) {
					int sx = sx0 + i, sy = sy0 + j, dx = destX + i, dy = destY + j;
					if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= width || dy >= height)
						continue;
					pixels[dy * width + dx] = Stored(rt != null ? rt.pixels[sy * sw + sx] : screen);
				}
			}
		}

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[width * height * 4];
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					Color c = pixels[(height - 1 - y) * width + x];
					int o = (y * width + x) * 4;
					data[o] = ToByte(c.r);
					data[o + 1] = ToByte(c.g);
					data[o + 2] = ToByte(c.b);
					data[o + 3] = ToByte(c.a);
				}
			}
			using (MemoryStream ms = new MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		// Takes the image's size; a PNG becomes ARGB32, anything else RGB24.
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try {
				img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			fmt = data[0] == 0x89 ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			Init(img.Width, img.Height);
			byte[] d = img.Data;
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					int o = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = Stored(new Color(d[o] / 255f, d[o + 1] / 255f, d[o + 2] / 255f, d[o + 3] / 255f));
				}
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			pixels = new Color[width * height];
		}
	}
}
