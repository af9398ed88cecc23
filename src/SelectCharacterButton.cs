/*
 * Character button that selects its target through the scene's TouchController and tells the menu
 * a character was picked. Show and Hide slide it to y 30 or -50 at 300 units per second after a
 * delay, and each call cancels any slide already running.
 */
using UnityEngine;
using System.Collections;

public class SelectCharacterButton : MonoBehaviour {

	public GameObject targetCharacter;
	public CharacterPanel panel;
	
	bool animating;
	
	void OnClick() {
		if(animating)
			return;
		
		TouchController touch = GameObject.Find("TouchController").GetComponent<TouchController>();
		touch.SelectCharacter(targetCharacter, true);
		panel.showButton.menu.DidSelectCharacter();
	}

	public void Show(float delay) {
		StopAllCoroutines();		
		StartCoroutine(animate(30f, delay));
		
	}
	
	public void Hide(float delay) {
		StopAllCoroutines();
		StartCoroutine(animate(-50f, delay));
	}
	
	IEnumerator animate(float yPosition, float delay) {
		
		animating = true;
		
		Vector3 position = transform.localPosition;
		Vector3 targetPosition = position;
		targetPosition.y = yPosition;
		
		Vector3 direction = (targetPosition - position).normalized;
		
		yield return new WaitForSeconds(delay);
		
		// Stops once the button reaches or passes the target along direction; if it is already
		// there, direction is zero and the loop is skipped.
		while(Vector3.Dot(targetPosition - transform.localPosition, direction) > 0)
		{
			yield return new WaitForEndOfFrame();
			transform.localPosition += direction * Time.deltaTime * 300;
		}
		
		transform.localPosition = targetPosition;
		
		animating = false;
	}
}
