/*
 * Base for touch handlers: by default it refuses every touch and ignores finger events, and
 * subclasses override these methods to claim fingers.
 */
using UnityEngine;

public class TouchReceiver : MonoBehaviour
{
	public Camera activeCamera;

	public virtual bool acceptTouch(int fingerIndex, Vector2 fingerPos)
	{
		return false;
	}

	public virtual void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
	}

	public virtual void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
	}

	public virtual void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
	}
}
