/*
 * Passes clicks to the grid manager's delete-mode toggle, and shows or hides the enabled sprite
 * when told the mode.
 */
using UnityEngine;

public class DeleteButton : MonoBehaviour {

	public GridManager gridManager;
	
	public GameObject disabledSprite;
	public GameObject enabledSprite;
	
	void OnClick() {
		gridManager.ToggleDeleteMode();
	}
	
	public void SetDeleteModeActive(bool _active) {
		enabledSprite.SetActive(_active);
	}
	
}
