/*
 * Turns finger drags into a spin on the target character's ball and lets the spin decay each
 * frame. FingerMove blends the drag delta into ballRotationSpeed. Update eases that speed toward
 * zero, rotates the ball model by it, and drives a rolling sound whose pitch and volume rise with
 * speed. Enabling and disabling the module flip the character's idling flag.
 */
using UnityEngine;

public class HUDBall : HUDModuleBase
{
	public GameObject ball;

	public override bool acceptTouch(Vector2 fingerPos)
	{
		return FingerUtils.tryPickObjectWithCamera(
			this.gameObject, fingerPos, activeCamera);
	}

	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
	}

	public override void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if (isDisabled) 
		{
			return;
		}

		FingerGestures.Finger finger = FingerGestures.GetFinger(fingerIndex);

		// A factor of deltaTime*20 closes about a third of the gap to the new drag delta per event
		// at 60 fps.
		targetCharacter.ballRotationSpeed = Vector2.Lerp(
			targetCharacter.ballRotationSpeed, fingerPos - finger.PreviousPosition, Time.deltaTime * 20f);
	}

	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
	}

	private void OnDisable()
	{
		if(targetCharacter != null) {
			targetCharacter.isIdling = true;
		}
		if(audio.isPlaying) {
			audio.Stop();
		}
	}

	private void OnEnable ()
	{
		if(targetCharacter != null) {
			targetCharacter.isIdling = false;
		}
	}

	private void Update ()
	{
		if(targetCharacter == null) { return; }

		targetCharacter.ballRotationSpeed = Vector2.Lerp(targetCharacter.ballRotationSpeed, Vector2.zero, Time.deltaTime * 2f);
		// Below 2.5 a second ease is added on top, so slow spins settle quickly.
		if (targetCharacter.ballRotationSpeed.magnitude < 2.5f)  
		{
			targetCharacter.ballRotationSpeed = Vector2.Lerp(targetCharacter.ballRotationSpeed, Vector2.zero, Time.deltaTime * 4f);
		}

		ball.transform.RotateAround(Vector3.right, targetCharacter.ballRotationSpeed.y * Time.smoothDeltaTime);
		ball.transform.RotateAround(Vector3.down, targetCharacter.ballRotationSpeed.x * Time.smoothDeltaTime);

		float speedMagnitude = targetCharacter.ballRotationSpeed.magnitude;

		if (speedMagnitude > 1) {
			if(!audio.isPlaying) {
				audio.Play();
			}
			// Pitch rises from 0.6 to a cap of 1.0 at speed 40, and volume is capped at 0.4. For
			// example, speed 6 gives pitch 0.66 and volume 0.2.
			audio.pitch = 0.6f + Mathf.Min(speedMagnitude * 0.01f, 0.4f);
			audio.volume = Mathf.Clamp01((speedMagnitude - 1) * 0.1f) * 0.4f;
		} else {
			if(audio.isPlaying) {
				audio.Stop();
			}
		}
	}
}
