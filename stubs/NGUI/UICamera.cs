// Stand-in for NGUI's UICamera: turns touches on this camera's layers into OnPress, OnDrag and OnClick messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Vector2 lastTouchPosition = Vector2.zero;

	private Dictionary<int, GameObject> pressed = new Dictionary<int, GameObject>();

	private void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			lastTouchPosition = touch.position;
			GameObject target;
			pressed.TryGetValue(touch.fingerId, out target);
			if (touch.phase == TouchPhase.Began)
			{
				target = Pick(touch.position);
				pressed[touch.fingerId] = target;
				if (target != null) target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				if (target != null) target.SendMessage("OnDrag", touch.deltaPosition, SendMessageOptions.DontRequireReceiver);
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				pressed.Remove(touch.fingerId);
				if (target == null) continue;
				target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				// A click needs the release over the same object; the press may have deactivated it.
				if (touch.phase == TouchPhase.Ended && target != null && Pick(touch.position) == target)
					target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private GameObject Pick(Vector2 position)
	{
		RaycastHit hit;
		if (Physics.Raycast(camera.ScreenPointToRay(position), out hit, float.MaxValue, camera.cullingMask))
			return hit.collider.gameObject;
		return null;
	}
}
