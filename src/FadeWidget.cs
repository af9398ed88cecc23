using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the object's widgets, children included, then deactivates it; it shows whole when
/// enabled again.
/// </summary>
public class FadeWidget : MonoBehaviour {

	public float duration = 0.3f;
	
	public void FadeOut() {
		// An inactive object is already faded out.
		if(!gameObject.activeInHierarchy)
			return;
		
		StopAllCoroutines();
		StartCoroutine(Fade());
	}
	
	IEnumerator Fade() {
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		for(float t = 0f; t < duration; t += Time.deltaTime)
		{
			SetAlpha(widgets, 1f - t / duration);
			yield return null;
		}
		gameObject.SetActive(false);
	}
	
	void OnEnable() {
		SetAlpha(GetComponentsInChildren<UIWidget>(true), 1f);
	}
	
	void SetAlpha(UIWidget[] widgets, float alpha) {
		foreach(UIWidget widget in widgets)
			widget.alpha = alpha;
	}
}
