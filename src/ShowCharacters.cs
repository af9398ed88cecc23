/*
 * Button that opens the character menu and slides itself out of view and back. Start registers it
 * as the panel's showButton and records its resting height. Show, which only runs when the button
 * is active, drops it to y -100 unless it is already rising, then lifts it to the resting height
 * at 200 units per second. Hide lowers it to -100 at 1000 units per second.
 */
using UnityEngine;
using System.Collections;

public class ShowCharacters : MonoBehaviour {

	public bool startDeactivated = true;

	public GameObject characterPanelHolder;
	
	public MainSceneMenu2 menu;
	
	private CharacterPanel panel;

	private float startPositionY;
	
	private bool goingUp;
	private bool animating;
	
	void Start() {
		panel = characterPanelHolder.GetComponent<CharacterPanel>();
		panel.showButton = this;
		
		startPositionY = transform.localPosition.y;
		
		if(startDeactivated)
			gameObject.SetActive(false);
	}
	
	void OnClick() {
		if(animating)
			return;
		
		menu.ShowCharacterMenu();
	}
	
	public void Show() {
		if(gameObject.activeSelf) {
			if(goingUp == false) {
				setYPosition(-100);
				goingUp = true;
			}
		
			// Stopping the coroutine by name restarts only animate, so the direction set by the
			// latest call wins.
			StopCoroutine("animate");
			StartCoroutine("animate");
		}
	}
	
	public void Hide() {
		goingUp = false;
		
		StopCoroutine("animate");
		StartCoroutine("animate");
	}
	
	IEnumerator animate() {
		
		animating = true;
		
		bool done = false;
		
		while(!done)
		{
			// Example: with a resting height of 50, rising from -100 takes 150 / 200 = 0.75
			// seconds.
			if(goingUp)
				setYPosition(transform.localPosition.y + 200 * Time.deltaTime);
			else
				setYPosition(transform.localPosition.y - 1000 * Time.deltaTime);
			
			if(goingUp)
			{
				if(transform.localPosition.y >= startPositionY)
				{
					setYPosition(startPositionY);
					done = true;
				}
			}
			if(!goingUp) {
				if(transform.localPosition.y <= -100)
				{
					setYPosition(-100);
					done = true;
				}					
			}
			yield return new WaitForEndOfFrame();
		}
		
		animating = false;
	}
	
	void setYPosition(float y) {
		Vector3 target = transform.localPosition;
		target.y = y;
		transform.localPosition = target;
	}
}
