/*
 * Drives the character's second button. Every press is forwarded together with the disabled flag,
 * while the sound plays only when the module is enabled. Release, disabling and hiding send a
 * release with false for that flag. Each press adds 1.5 to timeOfUsage.
 */
using UnityEngine;

public class HUDSecondButton : HUDModuleBase
{
	public GameObject buttonModel;
	
	public override bool acceptTouch(Vector2 fingerPos)
	{
		return FingerUtils.tryPickObjectWithCamera(
			this.gameObject, fingerPos, activeCamera);
	}
	
	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		buttonModel.animation.Play("LeftButtonDown");
		targetCharacter.SecondButtonPressed(true, isDisabled);
		
		if(!isDisabled) {
			AudioManager.Play("buttonPressed", false);
		}

		timeOfUsage += 1.5f;
	}
	
	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		buttonModel.animation.Play("LeftButtonUp");
		targetCharacter.SecondButtonPressed(false, false);
	}
	
	private void OnDisable()
	{
		if(targetCharacter != null)
		{
			targetCharacter.SecondButtonPressed(false, false);
		}
	}

	public override void DisableHud()
	{
		if(targetCharacter != null)
		{
			targetCharacter.SecondButtonPressed(false, false);
		}
	}
}
