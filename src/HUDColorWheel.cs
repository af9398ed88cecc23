/*
 * A wheel whose rotation selects the block color. Dragging around the wheel's centre turns it and
 * builds a smoothed spinSpeed. After release, Update keeps the wheel turning, decays the speed
 * and, once it is slow, settles on the middle of the current color's slice. Each frame the
 * rotation becomes a color index, written to the character and the world, with a click sound at
 * each slice boundary.
 */
using UnityEngine;

public class HUDColorWheel : HUDModuleBase
{
	bool isDragging = false;
	float lastAngle;
	float spinSpeed;
	Quaternion target;
	bool isSnapping = false;
	int currentAngleIndex = 0;
	float lastSpinSpeed;
	float spinTime = 0;

	void Start()
	{
		// Converts the color index to an angle offset by 90 degrees. For example, color 2 of 8
		// gives 2*45+90 = 180.
		float angle = World.Instance.currentColor * 360f / World.Instance.numberOfColors();
		angle += 90;
		transform.rotation = Quaternion.Euler(0, 0, angle);
		lastAngle = angle;
	}

	public override bool acceptTouch(Vector2 fingerPos)
	{
		return FingerUtils.tryPickObjectWithCamera(this.gameObject, fingerPos, activeCamera);
	}

	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		isDragging = true;
		lastAngle = angleForFingerPosition(fingerPos);
		spinSpeed = 0;
	}

	public override void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
		float angle = angleForFingerPosition(fingerPos);
		// DeltaAngle returns the shortest signed difference, so crossing the -180/180 seam of
		// Atan2 gives a small step, not a near-360 jump.
		float amount = Mathf.DeltaAngle(lastAngle, angle);
		float z = transform.rotation.eulerAngles.z;
		z += amount;
		transform.rotation = Quaternion.Euler(Vector3.forward * z);
		lastAngle = angle;

		spinSpeed = spinSpeed * 0.9f + amount * 0.1f;
	}

	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		isDragging = false;
	}

	float angleForFingerPosition(Vector2 fingerPos)
	{
		Vector3 worldPos = FingerUtils.GetWorldPosWithCamera(fingerPos, activeCamera, this.gameObject);
		Vector3 diff = worldPos - this.gameObject.transform.position;
		float angle = Mathf.Atan2 (diff.y, diff.x) * 180.0f / Mathf.PI;

		return angle;
	}

	void UpdateColor()
	{
		int colorNumber = (int)transform.rotation.eulerAngles.z;

		colorNumber -= 90;
		if(colorNumber < 0) {
			colorNumber += 360;
		}
		if(colorNumber > 360) {
			colorNumber -= 360;
		}

		// This is integer division. With 8 colors each slice is 45 degrees, so a rotation of 200
		// becomes 110 and then index 2.
		colorNumber /= 360 / World.Instance.numberOfColors();

		targetCharacter.blockColor = colorNumber;
		World.Instance.currentColor = targetCharacter.blockColor;
	}

	void Update() 
	{
		if(targetCharacter == null) { return; }

		UpdateColor();
		
		float z = transform.rotation.eulerAngles.z;
		
		float numberOfColors = World.Instance.numberOfColors();
		int oldColor = currentAngleIndex;
		currentAngleIndex = (int)(z / (360f / numberOfColors));

		if(oldColor != currentAngleIndex) {
			float pitch = 0.6f + (currentAngleIndex * 0.1f);
			AudioManager.Play("colorwheelSpin", pitch);
		}

		spinTime += Time.deltaTime;
		// Fires on the frame the speed falls below 0.05 after more than a second of spinning
		// without a drag.
		if(Mathf.Abs(lastSpinSpeed) >= 0.05f && Mathf.Abs(spinSpeed) < 0.05f && spinTime > 1f) {
			AudioManager.Play("colorwheelWin", false);
		}
		lastSpinSpeed = spinSpeed;

		if(isDragging || Mathf.Abs(spinSpeed) < 0.05f) {
			spinTime = 0f;
		}

		if(isDragging)
			return;
		
		if(Mathf.Abs(spinSpeed) < 1.5f) {
			spinSpeed *= 0.95f;
		}
		
		// Below 0.35 the spin stops and the wheel turns toward the middle of the current colour's
		// span at 50 degrees per second.
		if(Mathf.Abs(spinSpeed) < 0.35f) {
			target = Quaternion.Euler(0, 0, (World.Instance.currentColor + 0.5f) * (360 / World.Instance.numberOfColors()) + 90);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, target, Time.smoothDeltaTime * 50);
			spinSpeed = 0f;
		} else {
			isSnapping = false;
			z += spinSpeed;
			transform.rotation = Quaternion.Euler(Vector3.forward * z);
			spinSpeed *= 0.99f;
		}
	}
}
