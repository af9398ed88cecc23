/*
 * Forwards clicks to the menu unless the parental lock is visible.
 */
using UnityEngine;

public class MenuScenePlayButton : MonoBehaviour {
	public MenuSceneMenu menu;
	
	void OnClick() {
		if(!ParentalLock.visible) {
			menu.PlayButtonClicked();
		}
	}
}
