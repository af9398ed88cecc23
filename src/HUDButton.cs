/*
 * A press-and-release button with configurable clip names. Pressing plays its clip and, when
 * enabled, presses the character's button and plays a sound. Each press adds 1.5 to timeOfUsage.
 * Release and disabling both send a release to the character, and release does so even when the
 * module is disabled.
 */
using UnityEngine;

public class HUDButton : HUDModuleBase
{
	public GameObject buttonModel;
	public string buttonDownAnimation = "LeftButtonDown";
	public string buttonUpAnimation = "LeftButtonUp";
	
	public override bool acceptTouch(Vector2 fingerPos)
	{
		return FingerUtils.tryPickObjectWithCamera(
			this.gameObject, fingerPos, activeCamera);
	}

	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		AnimateDown();
	}
	
	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		AnimateUp();
	}

	private void AnimateDown()
	{
		buttonModel.animation.Play(buttonDownAnimation);
		if(!isDisabled)
		{
			targetCharacter.ButtonPressed(true);
			
			AudioManager.Play("buttonPressed", false);
		}
		timeOfUsage += 1.5f;
	}
	
	private void AnimateUp() 
	{
		buttonModel.animation.Play(buttonUpAnimation);
		targetCharacter.ButtonPressed(false);
	}

	private void OnDisable()
	{
		if(targetCharacter != null)
		{
			targetCharacter.ButtonPressed(false);
		}
	}
}
