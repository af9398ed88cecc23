using UnityEngine;

// MainScene: colours, world, ground, characters, cameras, touch and tool routing, level start, sound and
// pools; MainSceneMenus adds the menus on the UI camera.
public static class MainScene {
	[Scene("MainScene")]
	static void Build() {
		// 32 colours: the colour wheel's 16 outer swatches (full hues), then 16 inner (light hues and greys).
		ColorSettings colors = SceneKit.Obj("ColorSettings", null, Vector3.zero).AddComponent<ColorSettings>();
		colors.blockColors = new Color[32];
		for (int i = 0; i < 16; i++) {
			colors.blockColors[i] = Hue(i / 16f, .9f, .95f);
			float grey = 1 - (i - 12) * .3f;
			colors.blockColors[16 + i] = i < 12 ? Hue(i / 12f, .4f, 1) : new Color(grey, grey, grey);
		}
		SceneKit.Obj("InitWorld", null, Vector3.zero).AddComponent<InitWorld>();
		// The ground's top is y 0 over the play area's cells, -29 to 30.
		SceneKit.Obj("Ground", null, new Vector3(.5f, -.5f, .5f)).AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
		GameObject[] characters = Characters.Build();

		// The camera target eases after the selected character; the main camera orbits it.
		GameObject target = SceneKit.Obj("CameraTarget", null, characters[0].transform.position);
		MoveToTargetPosition mover = target.AddComponent<MoveToTargetPosition>();
		Camera main = SceneKit.Cam("Main Camera", ~(4096 | 8192), 0, 0);
		main.gameObject.tag = "MainCamera";
		main.transform.position = new Vector3(0, 20, 50);
		CameraController cameraController = main.gameObject.AddComponent<CameraController>();
		cameraController.target = target;
		main.gameObject.AddComponent<CameraOffsetCalculator>().cameraTarget = mover;

		// HUD controls (layer 12) on panels at the screen's edges, far below the world.
		Camera hud = SceneKit.Cam("HUDCamera", 4096, 1, 1);
		hud.gameObject.layer = 12;
		hud.clearFlags = CameraClearFlags.Depth;
		hud.transform.position = new Vector3(0, -1000, 0);
		ToolController tools = hud.gameObject.AddComponent<ToolController>();
		tools.activeCamera = hud;
		float edge = hud.aspect - .2f;
		tools.leftPanel = SceneKit.Obj("LeftPanel", hud.transform, new Vector3(-edge, 0, 5));
		tools.rightPanel = SceneKit.Obj("RightPanel", hud.transform, new Vector3(edge, 0, 5));
		tools.bottomLeftPanel = SceneKit.Obj("BottomLeftPanel", hud.transform, new Vector3(-edge, -.75f, 5));
		tools.bottomRightPanel = SceneKit.Obj("BottomRightPanel", hud.transform, new Vector3(edge, -.75f, 5));

		// Touches reach TouchController before the UI camera acts on them.
		GameObject touchObject = SceneKit.Obj("TouchController", null, Vector3.zero);
		touchObject.AddComponent<FingerGestures>();
		TouchController touch = touchObject.AddComponent<TouchController>();

		// The UI (layer 13, 1 unit a pixel), far behind the world.
		Camera ui = SceneKit.Cam("UICamera", 8192, 2, 384);
		ui.gameObject.layer = 13;
		ui.clearFlags = CameraClearFlags.Depth;
		ui.transform.position = new Vector3(0, 0, -5000);
		ui.gameObject.AddComponent<UICamera>();

		SceneKit.Obj("AudioManager", null, Vector3.zero).AddComponent<AudioManager>();
		ObjectPool pool = SceneKit.Obj("ObjectPool", null, Vector3.zero).AddComponent<ObjectPool>();
		pool.objectPrefabs = new GameObject[] { (GameObject)Resources.Load("ShatteredBlock"), (GameObject)Resources.Load("CraneBlock"), (GameObject)Resources.Load("Photo") };
		pool.amountToBuffer = new int[] { 6, 3, 1 };

		touch.cameraHolder = touch.cameraControllerHolder = main.gameObject;
		touch.toolControllerHolder = hud.gameObject;
		touch.characters = characters;
		touch.cameraTarget = target;
		touch.UICameraHolder = ui.gameObject;

		LevelStart levelStart = SceneKit.Obj("LevelStart", null, Vector3.zero).AddComponent<LevelStart>();
		levelStart.selectedCharacter = characters[0].GetComponent<Character>();
		levelStart.cameraOffsetFromCharacter = new Vector3(0, 8, -10);
		levelStart.cameraOffsetInTutorial = new Vector3(0, 5, -8);
		levelStart.cameraPanTime = 2;
		MainSceneMenus.Build(ui, levelStart, touch, tools, cameraController);
	}

	static Color Hue(float hue, float saturation, float value) {
		return new Color(Channel(5, hue, saturation, value), Channel(3, hue, saturation, value), Channel(1, hue, saturation, value));
	}

	static float Channel(float n, float hue, float saturation, float value) {
		float k = (n + hue * 6) % 6;
		return value - value * saturation * Mathf.Max(0, Mathf.Min(k, Mathf.Min(4 - k, 1)));
	}
}
