/*
 * Opens the colour wheel through the menu when clicked.
 */
using UnityEngine;

public class PaintButton : MonoBehaviour {

	public MainSceneMenu2 menu;
	
	void OnClick() {
		menu.ShowColorWheel();
	}
}
