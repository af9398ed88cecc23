/*
 * Maps vertical drags on a wheel to the character's height and rotates the model 45 degrees per
 * unit. While dragging, each move adds the local Y delta to height, with resistance beyond 0 and
 * maxHeight. After release, Update carries on the leftover speed with hard limits 0.2 past each
 * end. Once the speed drops under 0.03, height eases to the nearest whole value in range. Touches
 * also set the character's draggingScrollWheel flag.
 */
using UnityEngine;

public class HUDScrollWheel : HUDModuleBase
{
	public GameObject wheelModel;
	
	bool isDragging = false;
	float lasty;
	
	float height;
	float speed;
	
	void Start()
	{
		height = _targetCharacter.height;
	}

	public override bool acceptTouch(Vector2 fingerPos)
	{
		return FingerUtils.tryPickObjectWithCamera(
			this.gameObject, fingerPos, activeCamera);
	}

	float getY(Vector2 fingerPos)
	{
		return this.gameObject.transform.InverseTransformPoint(
			FingerUtils.GetWorldPosWithCamera(
						fingerPos, activeCamera, this.gameObject)).y;
	}

	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		isDragging = _targetCharacter.draggingScrollWheel = true;
		lasty = getY(fingerPos);
		speed = 0f;
    }

	public override void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if(isDisabled)
		{
			return;
		}
		
		float worldY = getY(fingerPos);
		
		float dy = worldY - lasty;
		
		// The first move after a touch seeds the speed with the raw delta rather than blending up
		// from zero.
		if (speed == 0) {
			speed = dy;
		}
		
		speed = Mathf.Lerp(speed, dy, Time.deltaTime * 100f);
		
		tryChangeHeight(dy);
		
		lasty = worldY;
	}

	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		isDragging = _targetCharacter.draggingScrollWheel = false;
	}

	void tryChangeHeight(float dy)
	{
		if(dy > 0f && height + dy > 
			_targetCharacter.maxHeight)
		{
			// Resistance grows with overshoot: 0.25 past maxHeight keeps half the step, and 0.5 or
			// more blocks it entirely.
			float overflow = (height + dy) - _targetCharacter.maxHeight;
			overflow = Mathf.Clamp01(Mathf.Abs(overflow * 2f));
			dy *= 1 - overflow;
			speed = 0;
		}
		else if(dy < 0f && height + dy < 0f)
		{
			float overflow = (height + dy);
			overflow = Mathf.Clamp01(Mathf.Abs(overflow * 2f));
			dy *= 1 - overflow;
			speed = 0;
		}
	
		height += dy;
		
		updateRotation();
	}

	void trySetHeight(float _height)
	{
		if(_height > _targetCharacter.maxHeight + 0.2f)
		{
			_height = _targetCharacter.maxHeight + 0.2f;
			speed = Mathf.Lerp(speed, 0f, Time.deltaTime * 45f);
		}
		if(_height < -0.2f)
		{
			speed = Mathf.Lerp(speed, 0f, Time.deltaTime * 45f);
			_height = -0.2f;
		}
		
		height = _height;
	}
	
	void updateRotation()
	{
		wheelModel.transform.localRotation = 
			Quaternion.Euler(-(height) * 45, 0, 0);
	}
	
	void Update() 
	{
		// This runs before this frame's settling, so the character receives the height from the
		// previous frame.
		_targetCharacter.height = height;
		if(!isDragging && Mathf.Abs(speed) < 0.03f)
		{
			float newHeight = Mathf.Round(height);
			newHeight = Mathf.Max(0f, newHeight);
			newHeight = Mathf.Min(_targetCharacter.maxHeight, newHeight);
			height = Mathf.Lerp(height, newHeight, Time.deltaTime * 5.0f);
		}
		
		else if(!isDragging)
		{
			trySetHeight(height + speed * 1f);
			speed = Mathf.Lerp(speed, 0f, Time.deltaTime * 5f);
		}
		
		updateRotation();
	}
}
