// Stand-in for the Screenshot gallery plugin: writes the photo as a PNG into a "gallery" folder of the data path.
using System.IO;
using UnityEngine;

public static class Screenshot
{
	public static void SaveScreenshot(Texture2D image)
	{
		string folder = Path.Combine(Application.persistentDataPath, "gallery");
		Directory.CreateDirectory(folder);
		int n = 1;
		string path = Path.Combine(folder, "photo" + n + ".png");
		while (File.Exists(path)) path = Path.Combine(folder, "photo" + (++n) + ".png");
		File.WriteAllBytes(path, image.EncodeToPNG());
		Debug.Log("photo: saved " + path);
	}
}
