using UnityEngine;
using System.IO;

/// <summary>
/// Renders its camera off screen: a screen-sized image for photos and a square PNG thumbnail for
/// saved levels.
/// </summary>
public class ScreenShotCamera : MonoBehaviour {

	public int thumbnailSize = 256;
	
	public RenderTexture ReturnScreenshot() {
		return Render(Screen.width, Screen.height);
	}
	
	public void SaveScreenShot(string path) {
		RenderTexture rt = Render(thumbnailSize, thumbnailSize);
		RenderTexture.active = rt;
		Texture2D image = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
		image.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
		image.Apply();
		RenderTexture.active = null;
		
		File.WriteAllBytes(path, image.EncodeToPNG());
		
		Destroy(image);
		Destroy(rt);
	}
	
	RenderTexture Render(int width, int height) {
		RenderTexture rt = new RenderTexture(width, height, 24);
		camera.targetTexture = rt;
		camera.Render();
		camera.targetTexture = null;
		return rt;
	}
}
