using UnityEngine;

/// <summary>
/// Screen fade: alpha 1 is a covered screen, 0 a clear one. Fades in at level start; done is true
/// once the current fade has ended.
/// </summary>
public class CameraFade : MonoBehaviour {

	public float duration = 0.5f;
	public float alpha = 1f;
	public bool done;
	
	private float fromAlpha;
	private float toAlpha;
	private float fadeTime;
	private float time;
	private System.Action onDone;
	
	void Start() {
		StartFade(0f, duration);
	}
	
	/// <summary>
	/// onFinished (may be null) runs when the screen is covered; instant covers it at once.
	/// </summary>
	public void FadeOut(System.Action onFinished, bool instant) {
		onDone = onFinished;
		StartFade(1f, instant ? 0f : duration);
	}
	
	void StartFade(float target, float seconds) {
		fromAlpha = alpha;
		toAlpha = target;
		fadeTime = seconds;
		time = 0f;
		done = false;
	}
	
	void Update() {
		if(done)
			return;
		
		time += Time.deltaTime;
		alpha = (time >= fadeTime) ? toAlpha : Mathf.Lerp(fromAlpha, toAlpha, time / fadeTime);
		
		if(time >= fadeTime) {
			done = true;
			if(onDone != null)
				onDone();
			onDone = null;
		}
	}
}
