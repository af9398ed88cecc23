/*
 * Forwards presses of a button model to the character's ButtonPressed. The down clip, the press
 * and the sound happen only when the module isn't disabled. Release always plays the up clip.
 * Disabling or hiding the module sends a release, so the character is not left holding the button.
 */
using UnityEngine;

public class HUDBlockWalkButton : HUDModuleBase
{
	public GameObject buttonModel;
	
	public override bool acceptTouch(Vector2 fingerPos)
	{
		return FingerUtils.tryPickObjectWithCamera(
			this.gameObject, fingerPos, activeCamera);
	}
	
	public override void FingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if(!isDisabled)
		{
			buttonModel.animation.Play("LeftButtonDown");
			targetCharacter.ButtonPressed(true);
			
			AudioManager.Play("buttonPressed", false);
		}
	}
	
	public override void FingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		buttonModel.animation.Play("LeftButtonUp");
		if(!isDisabled) {
			targetCharacter.ButtonPressed(false);
		}
	}
	
	private void OnDisable()
	{
		if(targetCharacter != null)
		{
			targetCharacter.ButtonPressed(false);
		}
	}
	
	public override void DisableHud()
	{
		if(targetCharacter != null)
		{
			targetCharacter.ButtonPressed(false);
		}
	}
}
