/*
 * Shows a captured photo. Flash turns the fade plane white; Animate slides the frame in with
 * moveIn and fades the plane to black at targetFadeAlpha. A click slides the frame out and fades
 * the plane away. When moveOut finishes, the code sets isDone for PhotoButton, tells the menu the
 * photo closed and returns the object to the pool.
 */
using UnityEngine;
using System.Collections;

public class PhotoFrame : MonoBehaviour {

	public GameObject photoPlane;
	public GameObject fadePlane;
	
	public float fadeSpeed = 1.0f;
	
	[System.NonSerialized]
	public MainSceneMenu2 menu;
	
	public TweenPosition moveIn;
	public TweenPosition moveOut;
	
	public float targetFadeAlpha;
	
	public bool isDone;
	
	private bool disablePress;
	
	/// <summary>
	/// Pooled frames are enabled again for each photo, so both tweens stay stopped until Animate
	/// starts them.
	/// </summary>
	void OnEnable() {
		moveOut.enabled = false;
		moveIn.enabled = false;
	}
	
	void OnDisable() {
		if(photoPlane.renderer.material.mainTexture != null)
			DestroyImmediate(photoPlane.renderer.material.mainTexture, true);
	
		Resources.UnloadUnusedAssets();
	}
	
	public void Animate() {
		moveOut.Reset();
		moveIn.Reset();
		
		moveIn.enabled = true;
		
		isDone = false;
		
		StartCoroutine(FadeIn());
	}
	
	public void Flash() {
		disablePress = true;
		fadePlane.renderer.material.color = Color.white;
	}
	
	IEnumerator FadeIn() {
		yield return new WaitForSeconds(0.3f);
		
		Color target = new Color(0,0,0,targetFadeAlpha);
		
		// Each frame covers 3 × deltaTime of the remaining gap, and the loop stops once alpha is
		// within 0.01 of the target.
		while(Mathf.Abs(fadePlane.renderer.material.color.a - target.a) > 0.01f)
		{
			fadePlane.renderer.material.color = Color.Lerp(fadePlane.renderer.material.color, target, Time.deltaTime * 3);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		disablePress = false;
	}
	
	IEnumerator FadeOut() {
		while(fadePlane.renderer.material.color.a > 0.0f)
		{
			Color color = fadePlane.renderer.material.color;
			color.a -= Time.deltaTime * fadeSpeed;
			fadePlane.renderer.material.color = color;
			yield return new WaitForEndOfFrame();
		}
	}
	
	void OnClick() {
		// Clicks are ignored while moveIn is still enabled, or after a Flash until FadeIn has
		// finished.
		if(moveIn.enabled || disablePress)
			return;
		
		moveOut.enabled = true;
		
		StartCoroutine(WaitForMoveOut());
		StartCoroutine(FadeOut());
	}
	
	IEnumerator WaitForMoveOut() {
		while(moveOut.enabled)
		{
			yield return new WaitForEndOfFrame();
		}
		
		isDone = true;
		menu.DidCloseScreenShot();
		
		ObjectPool.instance.PoolObject(gameObject);
		
		Destroy(fadePlane.renderer.material.mainTexture);
	}
}
