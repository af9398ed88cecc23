// Stand-in for the FingerGestures package's event classes: finger down, move and up, and the pinch gesture.
using System.Collections.Generic;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended,
}

public class FingerEvent
{
	public FingerGestures.Finger Finger;

	public FingerEvent(FingerGestures.Finger finger)
	{
		Finger = finger;
	}
}

public class FingerMotionEvent : FingerEvent
{
	public FingerMotionEvent(FingerGestures.Finger finger) : base(finger)
	{
	}
}

public class FingerUpEvent : FingerEvent
{
	public float TimeHeldDown;

	public FingerUpEvent(FingerGestures.Finger finger) : base(finger)
	{
	}
}

public class PinchGesture
{
	public ContinuousGesturePhase Phase;

	public List<FingerGestures.Finger> Fingers;

	public float Delta;

	public PinchGesture(ContinuousGesturePhase phase, List<FingerGestures.Finger> fingers, float delta)
	{
		Phase = phase;
		Fingers = fingers;
		Delta = delta;
	}
}
