/*
 * Builds the menu scene. It creates a perspective main camera and a pixel-scaled UI camera under
 * UI Root, the start screen's play, settings and for-parents buttons, and the level grid with its
 * back, page and delete buttons, all wired to MenuSceneMenu and GridManager. The menu receives the
 * play and back buttons, the grid and the level-select camera pose, and the grid starts inactive.
 * The two prefab methods make the pooled level frame and one grid slot.
 */
using UnityEngine;

// The menu scene: start screen with the play button, and the level grid the camera zooms to.
public static class MenuScene {
	[Scene("MenuScene")]
	static void Build() {
		FPSHelper.SetTargetFPS();

		// The mask ~(4096 | 8192) leaves out layers 12 and 13, so this camera skips HUD and UI
		// objects.
		Camera main = SceneKit.Cam("Main Camera", ~(4096 | 8192), 0, 0);
		main.tag = "MainCamera";
		main.transform.position = new Vector3(0, 3, -12);
		main.transform.rotation = Quaternion.Euler(10, 0, 0);
		// The TweenTransform starts disabled. The level-select pose below is 9 units higher and 10
		// further forward than the start pose, and pitched 60 degrees instead of 10.
		main.gameObject.AddComponent<TweenTransform>().enabled = false;
		GameObject levelSelectPose = SceneKit.Obj("Camera Level Select Position", null, new Vector3(0, 12, -2));
		levelSelectPose.transform.rotation = Quaternion.Euler(60, 0, 0);

		MenuSceneMenu menu = SceneKit.Obj("MenuSceneMenu", null, Vector3.zero).AddComponent<MenuSceneMenu>();
		menu.cameraLevelSelectTransform = levelSelectPose.transform;

		GameObject pool = SceneKit.Obj("ObjectPool", null, Vector3.zero);
		ObjectPool objectPool = pool.AddComponent<ObjectPool>();
		objectPool.objectPrefabs = new GameObject[] { (GameObject)Resources.Load("LevelFrame") };
		objectPool.amountToBuffer = new int[] { 6 };

		// UI: layer 13, 1 unit = 1 pixel, origin at the screen's centre.
		GameObject ui = SceneKit.Obj("UI Root", null, Vector3.zero);
		ui.layer = 13;
		Camera uiCamera = SceneKit.Cam("UICamera", 8192, 2, 384);
		uiCamera.gameObject.layer = 13;
		uiCamera.transform.parent = ui.transform;
		// With the camera at local z -100, the background at z 50 lies behind the buttons at z 0.
		uiCamera.transform.localPosition = new Vector3(0, 0, -100);
		uiCamera.clearFlags = CameraClearFlags.Depth;
		uiCamera.gameObject.AddComponent<UICamera>();
		SceneKit.Widget<UITiledSprite>("Background", ui.transform, new Vector3(0, 0, 50), new Vector3(1024, 768, 1)).spriteName = "Background";

		GameObject play = SceneKit.Button("PlayButton", ui.transform, new Vector3(0, -120, 0), new Vector3(256, 256, 1), null, null);
		play.AddComponent<MenuScenePlayButton>().menu = menu;
		play.AddComponent<FadeWidget>();
		// 0.57735 squared times 768 is 256: the button keeps its share of the screen height.
		play.AddComponent<AndroidNGUIStretch>().relativeSize = 0.57735f;

		GameObject settings = SceneKit.Button("SettingsButton", ui.transform, new Vector3(0, 320, 0), new Vector3(80, 80, 1), null, null);
		settings.AddComponent<SettingsButton>();
		// The settings button's placement comes from ratio 0.44 of the screen width, near the
		// right edge.
		AndroidNGUIRelativePosition toRight = settings.AddComponent<AndroidNGUIRelativePosition>();
		toRight.positioningMode = RelativePositionMode.RelativeToWidth;
		toRight.positioningRatio = 0.44f;
		GameObject forParents = SceneKit.Button("ForParents", ui.transform, new Vector3(-400, 0, 0), new Vector3(120, 60, 1), menu.gameObject, "ShowForParents");
		// The for-parents button's placement comes from ratio -0.42 of the screen height, near the
		// bottom edge.
		AndroidNGUIRelativePosition toBottom = forParents.AddComponent<AndroidNGUIRelativePosition>();
		toBottom.positioningMode = RelativePositionMode.RelativeToHeight;
		toBottom.positioningRatio = -0.42f;

		GameObject grid = SceneKit.Obj("LevelGrid", ui.transform, Vector3.zero);
		GridManager gridManager = grid.AddComponent<GridManager>();
		gridManager.levelButtonPrefab = (GameObject)Resources.Load("LevelButton");
		grid.AddComponent<FadeWidget>();
		// 0.0360844 squared times 768 is 1: the grid scales with the screen's height.
		grid.AddComponent<AndroidNGUIStretch>().relativeSize = 0.0360844f;
		// The grid's corners, at x ±440 and y 335 in grid units, hold the back button (which sends
		// PlayButtonClicked to the menu object) and the delete-mode button.
		GameObject back = SceneKit.Button("BackButton", grid.transform, new Vector3(-440, 335, 0), new Vector3(90, 90, 1), menu.gameObject, "PlayButtonClicked");
		foreach (bool next in new bool[] { true, false }) {
			// true makes NextPage at x 470 and false makes PreviousPage at -470; both are tied to
			// the same GridManager.
			GameObject page = SceneKit.Button(next ? "NextPage" : "PreviousPage", grid.transform, new Vector3(next ? 470 : -470, 0, 0), new Vector3(64, 128, 1), null, null);
			NextPageButton pageButton = page.AddComponent<NextPageButton>();
			pageButton.nextPage = next;
			pageButton.grid = gridManager;
		}
		GameObject deleteMode = SceneKit.Button("DeleteMode", grid.transform, new Vector3(440, 335, 0), new Vector3(90, 90, 1), null, null);
		DeleteButton deleteButton = deleteMode.AddComponent<DeleteButton>();
		deleteButton.gridManager = gridManager;
		deleteButton.disabledSprite = SceneKit.Widget<UISprite>("DeleteOff", deleteMode.transform, new Vector3(0, 0, -1), Vector3.one).gameObject;
		deleteButton.enabledSprite = SceneKit.Widget<UISprite>("DeleteOn", deleteMode.transform, new Vector3(0, 0, -2), Vector3.one).gameObject;
		// DeleteOn lies at z -2, in front of DeleteOff at -1, and starts inactive.
		deleteButton.enabledSprite.SetActive(false);
		gridManager.deleteButton = deleteButton;

		menu.playButton = play;
		menu.backButton = back;
		menu.levelGrid = grid;
		grid.SetActive(false);
	}

	[Prefab("LevelFrame")]
	static GameObject LevelFrame() {
		// Layer 13 is set here because a widget built without a parent keeps the default layer.
		UISprite frame = SceneKit.Widget<UISprite>("LevelFrame", null, Vector3.zero, new Vector3(272, 272, 1));
		frame.gameObject.layer = 13;
		frame.spriteName = "LevelFrame";
		return frame.gameObject;
	}

	// One grid slot: the level's thumbnail and, in front, its delete button.
	[Prefab("LevelButton")]
	static GameObject LevelButtonPrefab() {
		GameObject root = SceneKit.Obj("LevelButton", null, Vector3.zero);
		root.layer = 13;
		root.AddComponent<BoxCollider>().size = new Vector3(256, 256, 1);
		LevelButton button = root.AddComponent<LevelButton>();

		GameObject item = SceneKit.Obj("GridItem", root.transform, Vector3.zero);
		button.gridItem = item.AddComponent<GridItem>();
		// The spinner at z -5 lies in front of the thumbnail background at z 5.
		button.gridItem.spinner = SceneKit.Widget<UISprite>("Spinner", item.transform, new Vector3(0, 0, -5), new Vector3(64, 64, 1)).gameObject;
		button.gridItem.background = SceneKit.Widget<UISprite>("Background", item.transform, new Vector3(0, 0, 5), new Vector3(256, 256, 1)).gameObject;

		// The 64-unit delete button at (110, 110) sits in the slot's top-right corner, its centre
		// 18 inside the slot's 128 half-width. At z -20 it is nearer the UI camera than the root's
		// collider.
		GameObject delete = SceneKit.Button("DeleteLevel", root.transform, new Vector3(110, 110, -20), new Vector3(64, 64, 1), null, null);
		button.deleteButton = delete.AddComponent<GridDeleteButton>();
		button.deleteButton.parentButton = button;
		button.deleteButton.deleteSprite = SceneKit.Widget<UISprite>("Armed", delete.transform, new Vector3(0, 0, -1), Vector3.one).gameObject;
		button.deleteButton.normalSprite = SceneKit.Widget<UISprite>("Normal", delete.transform, new Vector3(0, 0, -2), Vector3.one).gameObject;
		return root;
	}
}
