/*
 * Plays the block creation clip on the model and waits for it to stop, then marks the object
 * static and removes the animation and this script.
 */
using UnityEngine;
using System.Collections;

public class BlockAnimation: MonoBehaviour
{
	public GameObject model;

	void Start()
	{
		model.animation.Play("BlockManCreateBlock");
		StartCoroutine(waitForAnimationFinish());
	}

	IEnumerator waitForAnimationFinish()
	{
		while(model.animation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		
		gameObject.isStatic = true;
		
		Destroy(model.GetComponent<Animation>());
		Destroy(this);
	}
}
