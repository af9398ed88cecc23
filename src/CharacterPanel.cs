using UnityEngine;

/// <summary>
/// Panel of character buttons; Show and Hide slide them in and out one after another.
/// </summary>
public class CharacterPanel : MonoBehaviour {

	public SelectCharacterButton[] buttons;
	// Seconds between one button's slide and the next.
	public float delayStep = 0.05f;

	[System.NonSerialized]
	public ShowCharacters showButton;
	
	public void Show() {
		gameObject.SetActive(true);
		for(int i = 0; i < buttons.Length; i++)
			buttons[i].Show(i * delayStep);
	}
	
	public void Hide() {
		// Slides need a running object; a hidden panel has nothing to slide out.
		if(!gameObject.activeInHierarchy)
			return;
		for(int i = 0; i < buttons.Length; i++)
			buttons[i].Hide(i * delayStep);
	}
	
	public void ShowCompletely() {
		gameObject.SetActive(true);
	}
	
	public void HideCompletely() {
		gameObject.SetActive(false);
	}
}
