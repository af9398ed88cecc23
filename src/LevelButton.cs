using UnityEngine;
using System.IO;

/// <summary>
/// One slot of the level grid; an empty path is the slot for a new level.
/// </summary>
public class LevelButton : MonoBehaviour {

	public GridItem gridItem;
	public GridDeleteButton deleteButton;
	
	[System.NonSerialized]
	public string path = "";
	[System.NonSerialized]
	public GridManager grid;
	
	void OnClick() {
		((MenuSceneMenu)FindObjectOfType(typeof(MenuSceneMenu))).DidSelectBox(transform.position);
		
		GameState.Instance.levelToLoad = path;
		// The menu scene opens at level select when the player comes back.
		GameState.Instance.didShowMenu = true;
		Application.LoadLevel("MainScene");
	}
	
	public void DeleteMe() {
		File.Delete(path);
		File.Delete(path + ".png");
		grid.Refresh();
	}
}
