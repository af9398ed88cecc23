/*
 * Shows a two-position switch that mirrors the character's switch value and toggles it on release.
 * Start reads the value and sets the rotation at once. When the module isn't disabled, FingerUp
 * plays the button clip and switchPosition flips the state, starts a rotation coroutine and tells
 * the character. canSwitch stays false while the rotation runs, so touches during it are ignored.
 * OnDisable snaps to the target rotation and clears the flag, so a coroutine cut short cannot
 * leave the switch half-turned and locked.
 */
using UnityEngine;
using System.Collections;

public class HUDBlockSwitch: HUDModuleBase
{
	public GameObject button;
	public GameObject switchRotate;
	
	public string fingerDownAnimation;
	public string fingerUpAnimation;
	
	Quaternion targetRotation;
	
	bool isActive = true;
	bool canSwitch = true;

	void Start()
	{
		isActive = _targetCharacter.SwitchValue();
		
		if(isActive)
		{
			switchRotate.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else
		{
			switchRotate.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
		}
		targetRotation = switchRotate.transform.localRotation;
	}

	public override bool acceptTouch(Vector2 fingerPos)
	{
		return FingerUtils.tryPickObjectWithCamera(
			this.gameObject, fingerPos, activeCamera);
	}

	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if(!canSwitch)
		{
			return;
		}
		button.animation.Play(fingerDownAnimation);
    }

	public override void FingerMove(int fingerIndex, Vector2 fingerPos)
	{
    }

	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if(!canSwitch)
		{
			return;
		}
		button.animation.Play(fingerUpAnimation);
		
		if(!isDisabled) {
			bool didSwitch = switchPosition();
			if(didSwitch)
				targetCharacter.ToggleSwitch(isActive);
		}
	}
	
	public override void UpdateTargetCharacter()
	{ 
	}
	
	private void OnDisable()
	{
		switchRotate.transform.localRotation = targetRotation;
		button.animation.Play(fingerUpAnimation);
		canSwitch = true;
	}

	public bool switchPosition()
	{
		if(!canSwitch)
		{
			return false;
		}
		
		canSwitch = false;
		isActive = !isActive;
		
		if(isActive)
		{
			StartCoroutine(rotateSwitch(0f));
		}
		else
		{
			StartCoroutine(rotateSwitch(180f));
		}
		
		
		AudioManager.Play("switchToggle", false);
		
		return true;
	}

	IEnumerator rotateSwitch(float targetAngle)
	{
		targetRotation = Quaternion.Euler(targetAngle, 0f, 0f);
		// At 600 degrees a second the 180-degree flip takes about 0.3 s. The loop ends within 1
		// degree, and the next line snaps to the exact rotation.
		while(Quaternion.Angle(targetRotation, switchRotate.transform.localRotation) > 1f)
		{
			switchRotate.transform.localRotation = Quaternion.RotateTowards(switchRotate.transform.localRotation, targetRotation, Time.deltaTime * 600f);
			yield return new WaitForEndOfFrame();
		}
		switchRotate.transform.localRotation = targetRotation;
		canSwitch = true;
	}
}
