/*
 * Switches the main scene between the colour wheel and the character menu. The HUD nodes are
 * hidden while either one is open, and the menu buttons while the wheel is open. Opening one menu
 * first closes the other, using the two isShowing flags.
 */
using UnityEngine;

public class MainSceneMenu : MonoBehaviour {

	public GameObject colorWheelAnchor;
	public GameObject[] HUDNodes;
	
	public ColorWheelInit colorWheel;
	public CharacterPanel characterPanel;
	
	public ShowCharacters showCharactersButton;
	
	public GameObject[] menuButtons;
	
	private bool isShowingCharacters;
	private bool isShowingColorWheel;
	
	void ShowHud(bool show) {
		foreach(GameObject hudNode in HUDNodes)
		{
			hudNode.SetActive(show);
		}
	}
	
	public void ShowColorWheel() {
		
		// HideCharacterMenu only shows the HUD, and ShowHud(false) below hides it again.
		if(isShowingCharacters)
			HideCharacterMenu();
		
		isShowingColorWheel = true;

		characterPanel.HideCompletely();
		
		ShowHud(false);
		
		colorWheelAnchor.SetActive(true);
		colorWheel.MakeActive(true);
		
		ShowMenuButtons(false);
	}
	
	public void HideColorWheel() {
		
		// Brings back the character panel that ShowColorWheel hid completely.
		characterPanel.ShowCompletely();
		
		ShowHud(true);
		colorWheelAnchor.SetActive(false);
		colorWheel.MakeActive(false);
		
		ShowMenuButtons(true);
		
		isShowingColorWheel = false;
	}
	
	public void ShowCharacterMenu() {
		
		if(isShowingColorWheel)
			HideColorWheel();
		
		characterPanel.Show();
		showCharactersButton.Hide();
		
		isShowingCharacters = true;
		
		ShowHud(false);
	}
	
	public void HideCharacterMenu() {
		
		ShowHud(true);
	}
	
	void ShowMenuButtons(bool show) {
		
		foreach(GameObject button in menuButtons)
		{
			button.SetActive(show);
		}
	}
}
