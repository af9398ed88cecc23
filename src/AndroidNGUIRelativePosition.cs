/*
 * Each frame, sets local y or x to positioningRatio of the screen height or width in the parent's
 * units, then rounds both x and y to whole units.
 */
using UnityEngine;

public class AndroidNGUIRelativePosition : MonoBehaviour
{
	public RelativePositionMode positioningMode;

	public float positioningRatio;

	private void Update()
	{
		Vector3 localPosition = base.transform.localPosition;
		if (RelativePositionMode.RelativeToHeight == this.positioningMode)
		{
			// For example, height 800, ratio 0.25 and parent y scale 2 give 800 × 0.25 / 2 = 100.
			localPosition.y = Screen.height * this.positioningRatio / base.transform.parent.localScale.y;
		}
		else if (RelativePositionMode.RelativeToWidth == this.positioningMode)
		{
			localPosition.x = Screen.width * this.positioningRatio / base.transform.parent.localScale.x;
		}
		localPosition.y = Mathf.Round(localPosition.y);
		localPosition.x = Mathf.Round(localPosition.x);
		base.transform.localPosition = localPosition;
	}
}
