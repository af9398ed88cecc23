/*
 * Moves a stick toward the finger within a radius of 0.5 and turns its offset into the character's
 * ball rotation speed and wheel angle. A touch counts only if it lands on the stick. Update
 * applies a 0.2 dead zone, so full deflection gives speed 0.3. After release the distance eases
 * back to zero and the stick follows it.
 */
using UnityEngine;

public class HUDJoystick : HUDModuleBase
{
	public GameObject stick;
	
	float angle;
	float distance;
	bool isDragging;

	public override bool acceptTouch(Vector2 fingerPos)
	{
		isDragging = FingerUtils.tryPickObjectWithCamera(stick, fingerPos, activeCamera);
		return isDragging;
	}
	
	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		isDragging = false;
	}

	public override void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
		Vector3 worldPos = FingerUtils.GetWorldPosWithCamera(fingerPos, activeCamera, this.gameObject);
		Vector3 diff = worldPos - this.gameObject.transform.position;
		// The angle stays in radians because PositionStick and Update pass it straight to Cos and
		// Sin.
		angle = Mathf.Atan2 (diff.y, diff.x);
		distance = Vector2.Distance(worldPos, this.gameObject.transform.position);
		distance = Mathf.Min (0.5f, distance);

		PositionStick();
	}

	private void PositionStick()
	{
		stick.transform.localPosition = new Vector3(distance * Mathf.Cos(angle), distance * Mathf.Sin(angle), 0);
	}

	private void Update()
	{
		float speed = distance;
		
		if(speed < 0.2f) {
			speed = 0f;
		} else {
			targetCharacter.wheelAngle = angle;
			speed -= 0.2f;
		}
		
		
		targetCharacter.ballRotationSpeed = new Vector2(
			speed * Mathf.Cos(angle),
			speed * Mathf.Sin(angle));
		
		if(isDragging) { return; }
		
		distance = Mathf.Lerp(distance, 0f, Time.smoothDeltaTime * 20f);
		
		PositionStick();
	}
}
