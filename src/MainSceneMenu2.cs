/*
 * Coordinates the main scene's colour wheel, character panel, HUD and photo button. Opening either
 * menu first closes the other, and isTakingPhoto blocks both while a photo is shown. canTakePhoto
 * stays false for as long as the wheel is open. A photo goes through WillTakeScreenshot, then
 * DidTakeScreenShot to hide the interface, then DidCloseScreenShot to restore it and clear
 * isTakingPhoto.
 */
using UnityEngine;

public class MainSceneMenu2 : MonoBehaviour {
	public ShowCharacters charactersToggleButton;
	public ColorWheelInit colorWheel;
	public CharacterPanel characterPanel;
	public GameObject colorWheelAnchor;
	public GameObject[] HUDNodes;
	public GameObject colorWheelCloseButton;
	public GameObject colorWheelButton;
	public GameObject colorWheelButtonBackground;
	public GameObject backButton;
	public GameObject photoButton;
	public bool isTakingPhoto;
	public bool canTakePhoto = true;
	
	public void ShowCharacterMenu() {
		if(isTakingPhoto)
			return;
		
		// Closes the colour wheel, if it is open, before the panel appears.
		DidSelectColor();
		
		characterPanel.Show();
		
		charactersToggleButton.Hide();
		
		ShowHud(false);
	}
	
	public void DidSelectCharacter() {
		characterPanel.Hide();
		charactersToggleButton.Show();
		
		ShowHud(true);
	}
	
	public void ShowColorWheel() {
		if(isTakingPhoto)
			return;
		
		canTakePhoto = false;
		
		colorWheelCloseButton.SetActive(true);
		colorWheelButton.SetActive(false);
		colorWheelButtonBackground.SetActive(false);
		backButton.SetActive(false);
		
		colorWheelAnchor.SetActive(true);
		colorWheel.MakeActive(true);
		
		// DidSelectCharacter closes the panel but also shows the toggle button and the HUD, so
		// both are hidden again below.
		DidSelectCharacter();
		charactersToggleButton.Hide();
		
		photoButton.SetActive(false);
		
		ShowHud(false);
	}
	
	public void DidSelectColor() {
		canTakePhoto = true;
		
		colorWheelCloseButton.SetActive(false);
		colorWheelButton.SetActive(true);
		colorWheelButtonBackground.SetActive(true);
		backButton.SetActive(true);
		
		colorWheelAnchor.SetActive(false);
		colorWheel.MakeActive(false);
		charactersToggleButton.Show();
		
		photoButton.SetActive(true);
		
		ShowHud(true);
	}
	
	void ShowHud(bool show) {
		foreach(GameObject hudNode in HUDNodes)
		{
			if(show == false)
				hudNode.BroadcastMessage("HideHUD",SendMessageOptions.DontRequireReceiver);
			else
				hudNode.BroadcastMessage("ShowHUD",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void WillTakeScreenshot() {
		isTakingPhoto = true;
	}
	
	public void DidTakeScreenShot() {
		colorWheelAnchor.SetActive(false);
		
		ShowHud(false);
		
		characterPanel.Hide();
		charactersToggleButton.Hide();
		
		colorWheelButtonBackground.SetActive(false);
		backButton.SetActive(false);
		colorWheelButton.SetActive(false);
		
		photoButton.SetActive(false);
	}
	
	public void DidCloseScreenShot() {
		ShowHud(true);
		
		charactersToggleButton.Show();
		
		colorWheelButtonBackground.SetActive(true);
		backButton.SetActive(true);
		colorWheelButton.SetActive(true);
		
		photoButton.SetActive(true);
		
		isTakingPhoto = false;
	}
	
	void OnApplicationPause(bool paused) {
		// When the application is paused, asks the back button's BackButton component to save.
		if(paused) {
			backButton.GetComponent<BackButton>().TryForceSave();
		}
	}
}
