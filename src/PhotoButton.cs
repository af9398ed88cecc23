/*
 * Takes a photo of the scene. A click pulls a pooled Photo frame and hides the interface through
 * the menu. The code then reads the ScreenShotCamera render texture into a Texture2D, stamps the
 * logo in a corner, saves it if allowed and shows it in the frame. The frame field and the
 * disabled collider stop a second photo from starting until the frame reports isDone.
 */
using UnityEngine;
using System.Collections;

public class PhotoButton : MonoBehaviour {

	public MainSceneMenu2 menu;
	public GameObject centerPanel;
	
	private Color[] logoColors;
	private int logoWidth;
	private int logoHeight;
	
	private PhotoFrame frame;
	
	private float disableTime;
	
	public bool isTakingScreenshot;
	
	public BackButton backButton;
	
	void Start() {
		Texture2D logo = (Texture2D)Instantiate(Resources.Load("Textures/ScreenshotLogotype", typeof(Texture2D)));
		logoColors = logo.GetPixels();
		logoWidth = logo.width;
		logoHeight = logo.height;
	}
	
	void OnClick() {
		// Clicks are ignored while a photo is in progress, while the menu forbids photos (as when
		// the colour wheel is open) or during a DisableTemporarily countdown.
		if(frame != null || !menu.canTakePhoto || disableTime > 0.0f)
			return;
		
		menu.WillTakeScreenshot();
		
		gameObject.GetComponent<BoxCollider>().enabled = false;
		
		TakeScreenshot();
	}
	
	public void DisableTemporarily() {
		disableTime = 2.5f;
		gameObject.GetComponent<BoxCollider>().enabled = false;
		
		// Ends every coroutine on this component, including a SaveScreenshot that is still
		// running.
		StopAllCoroutines();
		StartCoroutine(WaitForEnable());
	}
	
	IEnumerator WaitForEnable() {
		while(disableTime > 0.0f)
		{
			disableTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		gameObject.GetComponent<BoxCollider>().enabled = true;
	}
	
	void TakeScreenshot() {
		GameObject newScreenshot = ObjectPool.instance.GetObjectForType("Photo", false);
		newScreenshot.transform.parent = centerPanel.transform;
		newScreenshot.transform.localPosition = Vector3.up * 1000;
		newScreenshot.transform.localScale = Vector3.one;
		
		frame = newScreenshot.GetComponent<PhotoFrame>();
		frame.menu = menu;
		
		newScreenshot.GetComponent<PhotoFrame>().Flash();
		//save image
		isTakingScreenshot = true;
		StartCoroutine(SaveScreenshot());
	}
	
	IEnumerator SaveScreenshot() {
		menu.DidTakeScreenShot();
		
		// Gives the interface hidden by DidTakeScreenShot time to leave the rendered frame before
		// the capture.
		yield return new WaitForSeconds(0.4f);
		
		yield return new WaitForEndOfFrame();
		
		// Requires a GameObject named ScreenShotCamera that has a ScreenShotCamera component.
		ScreenShotCamera shotCamera = GameObject.Find("ScreenShotCamera").GetComponent<ScreenShotCamera>();
		RenderTexture newTexture = shotCamera.ReturnScreenshot();
		
		RenderTexture.active = newTexture;
		Texture2D image = new Texture2D(newTexture.width, newTexture.height, TextureFormat.RGB24, false);
		
		image.ReadPixels(new Rect(0,0,newTexture.width,newTexture.height), 0, 0);
		
		RenderTexture.active = null;
		
		
		// Places the logo 20 pixels from the right and bottom edges, because texture pixel
		// coordinates start at the bottom left.
		int startx = image.width - logoWidth - 20;
		int starty = 20;
		
		for(int x = 0; x < logoWidth; x++)
		{
			for(int y = 0; y < logoHeight; y++)
			{
				Color sourcePixel = logoColors[y*logoWidth+x];
				Color targetPixel = image.GetPixel(startx + x, starty + y);
				
				// Alpha blend: a logo pixel with alpha 0.5 over black gives half the logo colour,
				// and alpha 0 leaves the photo pixel unchanged.
				image.SetPixel(startx + x, starty + y, sourcePixel*sourcePixel.a + targetPixel * (1.0f-sourcePixel.a));
			}
		}
		image.Apply();
		
		// Saving stays on unless the preference has been set to 0 or less.
		int saveScreenshotPref = PlayerPrefs.GetInt("save_snapshots_enabled", 1);
		
		if(saveScreenshotPref > 0)
			Screenshot.SaveScreenshot(image);
		
		if(frame.photoPlane.renderer.material.mainTexture != null)
			Destroy(frame.photoPlane.renderer.material.mainTexture);
		frame.photoPlane.renderer.material.mainTexture = image;
		
		Destroy(newTexture);
		Resources.UnloadUnusedAssets();
		yield return new WaitForSeconds(0.05f);
		frame.Animate();
		
		while(!frame.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		frame = null;
		gameObject.GetComponent<BoxCollider>().enabled = true;
		
		isTakingScreenshot = false;
	}
}
