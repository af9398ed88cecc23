// Stand-in for the FingerGestures package: turns touches into finger and pinch messages sent to its own object.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public class Finger
	{
		public int Index;

		public Vector2 Position;

		public Vector2 PreviousPosition;

		public bool IsDown;

		internal float downTime;
	}

	private static Finger[] fingers = NewFingers();

	private bool pinching;

	private float pinchDistance;

	private List<Finger> pinchFingers;

	public static Finger GetFinger(int index)
	{
		return fingers[index];
	}

	private static Finger[] NewFingers()
	{
		Finger[] list = new Finger[10];
		for (int i = 0; i < list.Length; i++)
		{
			list[i] = new Finger();
			list[i].Index = i;
		}
		return list;
	}

	private void Awake()
	{
		fingers = NewFingers();
	}

	private void Update()
	{
		List<Finger> down = new List<Finger>();
		foreach (Touch touch in Input.touches)
		{
			if (touch.fingerId < 0 || touch.fingerId >= fingers.Length) continue;
			Finger finger = fingers[touch.fingerId];
			finger.PreviousPosition = touch.phase == TouchPhase.Began ? touch.position : finger.Position;
			finger.Position = touch.position;
			if (touch.phase == TouchPhase.Began)
			{
				finger.IsDown = true;
				finger.downTime = Time.time;
				Send("OnFingerDown", new FingerEvent(finger));
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				finger.IsDown = false;
				FingerUpEvent e = new FingerUpEvent(finger);
				e.TimeHeldDown = Time.time - finger.downTime;
				Send("OnFingerUp", e);
				continue;
			}
			else if (finger.Position != finger.PreviousPosition)
			{
				Send("OnFingerMove", new FingerMotionEvent(finger));
			}
			down.Add(finger);
		}
		UpdatePinch(down);
	}

	// A pinch runs while exactly two fingers are down; Delta is the change of their distance in pixels.
	private void UpdatePinch(List<Finger> down)
	{
		if (down.Count == 2)
		{
			float distance = (down[0].Position - down[1].Position).magnitude;
			if (!pinching)
			{
				pinching = true;
				pinchFingers = down;
				Send("OnPinch", new PinchGesture(ContinuousGesturePhase.Started, down, 0f));
			}
			else if (distance != pinchDistance)
			{
				Send("OnPinch", new PinchGesture(ContinuousGesturePhase.Updated, down, distance - pinchDistance));
			}
			pinchDistance = distance;
		}
		else if (pinching)
		{
			pinching = false;
			Send("OnPinch", new PinchGesture(ContinuousGesturePhase.Ended, pinchFingers, 0f));
		}
	}

	private void Send(string message, object e)
	{
		gameObject.SendMessage(message, e, SendMessageOptions.DontRequireReceiver);
	}
}
