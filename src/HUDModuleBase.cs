/*
 * Base for the HUD controls. It holds the target character and the touch and disable hooks that
 * subclasses override, and it shows, hides or removes a module with enter and exit clips on
 * animationNode. Setting targetCharacter calls UpdateTargetCharacter, but writing _targetCharacter
 * directly skips that call. Hiding calls DisableHud before setting isDisabled, and once isDying is
 * set, show and hide do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class HUDModuleBase : TouchReceiver
{
	public float timeOfUsage = 0;
	
	public GameObject animationNode;

	public string enterAnimationName;
	public string exitAnimationName;
	public bool isShowing = true;
	
	public bool isDying;
	public bool isDisabled;
	
	public Character _targetCharacter;

	public Character targetCharacter
	{
		get
		{
			return _targetCharacter;
		}
		set
		{
			_targetCharacter = value;
			UpdateTargetCharacter();
		}
	}

	public virtual void UpdateTargetCharacter()
	{
		
	}
	
	public virtual bool acceptTouch(Vector2 fingerPos)
	{
		return false;
	}

	public virtual void DisableHud()
	{

	}
	public void ShowHUD() 
	{
		if(isDying || isShowing == true)
		{
			return;
		}

		isDisabled = false;
		isShowing = true;
		
		if(animationNode != null)
		{
			animationNode.animation.Play(enterAnimationName);
		}
	}
	
	public void HideHUD() 
	{
		if(isDying || isShowing == false)
		{
			return;
		}
		
		DisableHud();
		
		isDisabled = true;
		
		isShowing = false;
		
		if(animationNode != null)
		{
			if(animationNode.animation.IsPlaying(enterAnimationName))
			{
				// Hiding while the enter clip still plays starts the exit clip one second in.
				animationNode.animation[exitAnimationName].time = 1f;
			}
			animationNode.animation.Play(exitAnimationName);
		}
	}
	
	public void HideAndDie() 
	{
		if(isDying)
	    {
			return;
		}
		
		isDying = true;
		
		// Only a showing module plays the exit clip and is destroyed after the clip stops;
		// otherwise it is destroyed at once.
		if(animationNode != null && isShowing == true)
		{
			animationNode.animation[exitAnimationName].normalizedTime = 0f;
			animationNode.animation.Play(exitAnimationName);
			StartCoroutine(playHideAnimationAndDisappear());
		}
		else
		{
			Destroy(this.gameObject);
		}
    }
	
	IEnumerator playHideAnimationAndDisappear()
	{
		while(animationNode.animation.IsPlaying(exitAnimationName))
		{
			yield return new WaitForEndOfFrame();
		}
		Destroy(this.gameObject);
	}
}
