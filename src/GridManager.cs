using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Shows the saved levels, newest first, a page at a time; entry 0 is the slot for a new level.
/// </summary>
public class GridManager : MonoBehaviour {

	// A LevelButton (with its collider) whose gridItem and deleteButton are its children.
	public GameObject levelButtonPrefab;
	public DeleteButton deleteButton;
	public int columns = 3;
	public int rows = 2;
	// Distance between slot centres, in the grid's local units.
	public float spacing = 300f;
	
	private List<GridFileInfo> files = new List<GridFileInfo>();
	private List<LevelButton> buttons = new List<LevelButton>();
	private bool deleteMode;
	
	private int pageSize {
		get { return columns * rows; }
	}
	
	// Rebuilt on every show, so the list is current and thumbnails cut short by a fade load again.
	void OnEnable() {
		Refresh();
	}
	
	/// <summary>
	/// Lists the level files again and rebuilds the current page.
	/// </summary>
	public void Refresh() {
		files.Clear();
		files.Add(new GridFileInfo { index = 0, fileName = "" });
		
		string[] paths = Directory.GetFiles(Application.persistentDataPath, "*VERSION3.xml");
		System.Array.Sort(paths, (a, b) => File.GetLastWriteTime(b).CompareTo(File.GetLastWriteTime(a)));
		foreach(string path in paths)
			files.Add(new GridFileInfo { index = files.Count, fileName = path });
		
		ShowPage();
	}
	
	public void ChangePage(bool next) {
		GameState.Instance.currentMenuPage += next ? 1 : -1;
		ShowPage();
	}
	
	public void ToggleDeleteMode() {
		deleteMode = !deleteMode;
		deleteButton.SetDeleteModeActive(deleteMode);
		ShowDeleteButtons();
	}
	
	void ShowPage() {
		int pageCount = (files.Count + pageSize - 1) / pageSize;
		int page = Mathf.Clamp(GameState.Instance.currentMenuPage, 0, pageCount - 1);
		GameState.Instance.currentMenuPage = page;
		
		foreach(LevelButton old in buttons)
		{
			old.gridItem.UnloadTextures();
			Destroy(old.gameObject);
		}
		buttons.Clear();
		
		for(int slot = 0; slot < pageSize && page * pageSize + slot < files.Count; slot++)
		{
			GameObject buttonObject = (GameObject)Instantiate(levelButtonPrefab);
			buttonObject.transform.parent = transform;
			buttonObject.transform.localPosition = new Vector3((slot % columns - (columns - 1) * 0.5f) * spacing, ((rows - 1) * 0.5f - slot / columns) * spacing, 0);
			buttonObject.transform.localScale = Vector3.one;
			
			LevelButton button = buttonObject.GetComponent<LevelButton>();
			button.path = files[page * pageSize + slot].fileName;
			button.grid = this;
			button.gridItem.imageName = button.path;
			buttons.Add(button);
		}
		ShowDeleteButtons();
		
		StopAllCoroutines();
		StartCoroutine(LoadImages());
	}
	
	void ShowDeleteButtons() {
		foreach(LevelButton button in buttons)
		{
			button.deleteButton.state = 0;
			button.deleteButton.gameObject.SetActive(deleteMode && button.path != "");
		}
	}
	
	IEnumerator LoadImages() {
		// A new GridItem makes its texture in Start, so loading waits a frame.
		yield return null;
		foreach(LevelButton button in buttons)
			button.gridItem.LoadImage();
	}
}
