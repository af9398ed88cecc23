// Stand-in for the settings-button plugin: the shared button whose widgets fade out and in.
using System.Collections;
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
	public static SettingsButton sharedInstance;

	private void Awake()
	{
		sharedInstance = this;
	}

	// Fades the widgets' alpha to 0 over the seconds, then deactivates the button.
	public void FadeOut(float seconds)
	{
		if (!gameObject.activeInHierarchy) return;
		StopAllCoroutines();
		StartCoroutine(Fade(0f, seconds));
	}

	// Activates the button, then fades the widgets' alpha to 1 over the seconds.
	public void FadeIn(float seconds)
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(Fade(1f, seconds));
	}

	private IEnumerator Fade(float target, float seconds)
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		float start = widgets.Length > 0 ? widgets[0].alpha : 1f - target;
		for (float t = 0f; t < seconds; t += Time.deltaTime)
		{
			SetAlpha(widgets, Mathf.Lerp(start, target, t / seconds));
			yield return null;
		}
		SetAlpha(widgets, target);
		if (target == 0f) gameObject.SetActive(false);
	}

	private static void SetAlpha(UIWidget[] widgets, float alpha)
	{
		foreach (UIWidget w in widgets) w.alpha = alpha;
	}
}
