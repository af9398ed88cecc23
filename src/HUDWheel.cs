/*
 * A steering wheel that turns as the finger drags around its centre, limited to maxAngle either
 * way, and springs back after release. FingerDown stores the finger's angle as an offset, so the
 * wheel doesn't jump to the finger. Update turns the Z rotation into a signed wheelAngle and a
 * direction of 0, 1 or 2 for the character, adds to timeOfUsage while turned, and clicks every 10
 * degrees while dragged. When disabled, the character values and Z rotation are zeroed every
 * frame.
 */
using UnityEngine;

public class HUDWheel : HUDModuleBase
{
	public float maxAngle = 15;
	
	float offset;
	bool isDragging;
	int currentAngleIndex = 0;

	public override bool acceptTouch(Vector2 fingerPos)
	{
		return FingerUtils.tryPickObjectWithCamera(
			this.gameObject, fingerPos, activeCamera);
	}

	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		Vector3 worldPos = FingerUtils.GetWorldPosWithCamera(fingerPos, activeCamera, this.gameObject);
		Vector3 diff = worldPos - this.gameObject.transform.position;
		
		offset = Mathf.Atan2(diff.y, diff.x) * 180.0f / Mathf.PI - 90;
		isDragging = true;
	}

	public override void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if(isDisabled)
		{
			return;
		}
		
		Vector3 worldPos = FingerUtils.GetWorldPosWithCamera(fingerPos, activeCamera, this.gameObject);
		Vector3 diff = worldPos - this.gameObject.transform.position;
		// The angle is built around 360 so it can be clamped to 360 ± maxAngle without wrapping.
		// For example, maxAngle 15 allows 345 to 375.
		float angle = Mathf.Atan2 (diff.y, diff.x) * 180.0f / Mathf.PI + 270 - offset;
		angle = Mathf.Min(360 + maxAngle, angle);
		angle = Mathf.Max(360 - maxAngle, angle);
		transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, -angle));
	}

	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		isDragging = false;
		
		if(currentAngleIndex >= 2 && currentAngleIndex <= 34) {
			AudioManager.Play("wheelRelease", false);
		}
	}

	void Update() 
	{
		if(targetCharacter == null) { return; }
		
		if(isDisabled)
		{
			targetCharacter.wheelAngle = 0;
			targetCharacter.wheelDirection = 0;
			transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0f);
			return;
		}
		
		float z = transform.rotation.eulerAngles.z;
		// Euler Z comes back in 0–360, so 350 becomes a wheelAngle of -10.
		if(z > 180) {
			targetCharacter.wheelAngle = z - 360;
		} else {
			targetCharacter.wheelAngle = z;
		}
		
		if(z < 200 && z > 10) { 
			targetCharacter.wheelDirection = 2;
			timeOfUsage += 3;
		} else if (z > 270 && z < 350) {
			targetCharacter.wheelDirection = 1;
			timeOfUsage += 3;
		} else {
			targetCharacter.wheelDirection = 0;
		}

		int oldIndex = currentAngleIndex;
		currentAngleIndex = (int)(z / 10f);
		if(oldIndex != currentAngleIndex && isDragging) {
			AudioManager.Play("rotateWheel", false);
		}

		if(isDragging)
			return;

		if(Mathf.Abs(z) > 0) {
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f)), Time.smoothDeltaTime * 90);
		}
	}

	void OnDisable() 
	{
		if(_targetCharacter != null) {
			_targetCharacter.wheelAngle = 0;
			_targetCharacter.wheelDirection = 0;
		}
	}
}
