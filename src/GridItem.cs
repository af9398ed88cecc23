using UnityEngine;
using System.Collections;
using System.IO;

public class GridItem : MonoBehaviour {

	
	private UITexture ut;
	
	public string imageName;
	
	public bool didLoadImage;
	
	public GameObject spinner;
	public GameObject background;
	
	
	void Start() {
		GameObject frameObject = ObjectPool.instance.GetObjectForType("LevelFrame", false);
		frameObject.transform.parent = transform;
		frameObject.transform.localPosition = new Vector3(0, 0, -10);
		frameObject.GetComponent<UISprite>().MakePixelPerfect();
		
		
		ut = NGUITools.AddWidget<UITexture>(gameObject);
		ut.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		ut.transform.localScale = new Vector3(256, 256, 1);
		ut.transform.localPosition = Vector3.zero;
		ut.enabled = false;
	}
	
	public void WillLoadImage() {
		ut.enabled = false;
		spinner.SetActive(true);
		background.SetActive(true);
	}
	
	void OnEnable() {
		background.SetActive(true);
		
		// ut is created in Start, which runs after the first OnEnable, so it can still be null
		// here.
		if(ut != null && ut.material.mainTexture == null)
			spinner.SetActive(true);
	}
	
	public void LoadImage() {
		didLoadImage = false;
		DestroyTexture();
		StartCoroutine(AsyncLoadImage(imageName));
	}
	
	public void UnloadTextures() {
		if(ut != null)
		{
			DestroyTexture();
		}
	}
	
	void DestroyTexture() {
		if(ut != null)
		{
			Destroy(ut.material.mainTexture);
			ut.material.mainTexture = null;
			ut.enabled = false;
		}
	}
	
	IEnumerator AsyncLoadImage(string path) {
		if(path != null)
		{
			FileInfo info = new FileInfo(path + ".png");
			
			if(info.Exists) 
			{
				string imagePath = "file:///" + path + ".png";
				WWW www = new WWW(imagePath);
				yield return www;
				// The 4×4 size is only a placeholder; LoadImageIntoTexture resizes the texture to
				// the PNG.
				Texture2D texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
				www.LoadImageIntoTexture(texture);
				
				ut.material.mainTexture = texture;
				ut.transform.localScale = new Vector3(256, 256, 1);
				www.Dispose();
				www = null;
			}
			
		}
		// These steps also run when the path is null or the file is missing: the spinner stops and
		// didLoadImage becomes true, but no image is shown.
		ut.MarkAsChanged();
		ut.enabled = true;
		spinner.SetActive(false);
		didLoadImage = true;
		yield return new WaitForEndOfFrame();
		background.SetActive(false);
	}
}
