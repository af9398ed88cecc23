// Stand-in for NGUI's UITweener: the base of the tweens; runs linearly once over duration while enabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	public GameObject eventReceiver;

	public string callWhenFinished;

	private float factor;

	private float direction = 1f;

	private void Update()
	{
		factor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		if (factor >= 1f || factor <= 0f)
		{
			factor = Mathf.Clamp01(factor);
			Sample(factor);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Sample(factor);
	}

	// Runs forward (0 to 1) or back (1 to 0) from where the tween stands.
	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the current direction.
	public void Reset()
	{
		factor = direction < 0f ? 1f : 0f;
		Sample(factor);
	}

	protected abstract void Sample(float t);
}
