// Stand-in for NGUI's TweenTransform: tweens position, rotation and local scale between two transforms.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;

	public Transform to;

	protected override void Sample(float t)
	{
		if (from == null || to == null) return;
		transform.position = Vector3.Lerp(from.position, to.position, t);
		transform.rotation = Quaternion.Lerp(from.rotation, to.rotation, t);
		transform.localScale = Vector3.Lerp(from.localScale, to.localScale, t);
	}
}
