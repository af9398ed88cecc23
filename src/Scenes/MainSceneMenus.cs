/*
 * Builds MainScene's menus under the UI camera and wires them to MainSceneMenu2, which receives
 * the HUD panels, the colour wheel with its buttons, the back and photo icons and the character
 * panel, while LevelStart receives the three menu roots. Anchor places objects at a ratio of the
 * screen's width or height, and Stretched scales a subtree with the screen. Build reads fields
 * that MainScene has already set (the ToolController panels, TouchController's characters and
 * cameraTarget), so it must run after them. The prefab methods make the wheel swatches, the
 * preview block and the photo card, each set to layer 13 by hand.
 */
using UnityEngine;

// MainScene's menus: colour wheel, character panel, photo, back button and their UI camera's widgets.
public static class MainSceneMenus {
	// Screen pixels per wheel and photo unit: relativeSize squared times the screen height (height / 512).
	const float StretchSize = 0.0441942f;

	public static void Build(Camera uiCamera, LevelStart levelStart, TouchController touchController, ToolController toolController, CameraController cameraController) {
		Transform ui = uiCamera.transform;
		touchController.UICameraHolder = uiCamera.gameObject;
		MainSceneMenu2 menu = SceneKit.Obj("MainSceneMenu", ui, Vector3.zero).AddComponent<MainSceneMenu2>();
		menu.HUDNodes = new GameObject[] { toolController.leftPanel, toolController.rightPanel, toolController.bottomLeftPanel, toolController.bottomRightPanel };
		CameraFade fade = SceneKit.Obj("CameraFade", ui, Vector3.zero).AddComponent<CameraFade>();

		// The screenshot camera is a child of the main camera with zero local position and
		// identity rotation from SceneKit.Obj, so it shares that view. It copies the main camera's
		// mask, background and field of view, and stays disabled so it only draws when
		// ScreenShotCamera renders it into a texture.
		Camera main = cameraController.camera;
		Camera shot = SceneKit.Obj("ScreenShotCamera", main.transform, Vector3.zero).AddComponent<Camera>();
		shot.enabled = false;
		shot.cullingMask = main.cullingMask;
		shot.backgroundColor = main.backgroundColor;
		shot.fieldOfView = main.fieldOfView;
		shot.gameObject.AddComponent<ScreenShotCamera>();

		// Main menu: back button top left, photo button top right.
		GameObject mainMenu = SceneKit.Obj("MainMenu", ui, new Vector3(0, 0, 10));
		// Top takes ratio 0.5 of the height and Left -0.5 of the width from the UI's centre, so
		// the quit button's (60, -60) is an offset inward from the top-left corner.
		Transform top = Anchor("Top", mainMenu.transform, RelativePositionMode.RelativeToHeight, 0.5f);
		GameObject quit = SceneKit.Button("QuitButton", Anchor("Left", top, RelativePositionMode.RelativeToWidth, -0.5f), new Vector3(60, -60, 0), new Vector3(80, 80, 1), null, null);
		BackButton back = quit.AddComponent<BackButton>();
		back.fade = fade;
		back.cameraMouse = uiCamera.GetComponent<UICamera>();
		back.touchController = touchController;
		back.menu = menu;
		Transform topRight = Anchor("Right", top, RelativePositionMode.RelativeToWidth, 0.5f);
		// The menu hides only the icon: hiding the PhotoButton's own object would stop its capture.
		GameObject photo = SceneKit.Obj("PhotoButton", topRight, new Vector3(-60, -60, 0));
		// This is a plain object rather than SceneKit.Button, so its collider is sized to 80
		// directly, and the sprite is a separate child scaled to match.
		photo.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		PhotoButton photoButton = photo.AddComponent<PhotoButton>();
		GameObject photoIcon = SceneKit.Widget<UISprite>("PhotoIcon", photo.transform, Vector3.zero, new Vector3(80, 80, 1)).gameObject;
		photoButton.menu = menu;
		photoButton.backButton = back;
		photoButton.centerPanel = Stretched("PhotoPanel", ui, new Vector3(0, 0, 5));

		// Colour menu: the paint button on its background below the photo button.
		GameObject colorMenu = SceneKit.Obj("ColorMenu", ui, new Vector3(0, 0, 10));
		// The colour menu builds its own Top and Right anchors. Both of its buttons sit at y -160,
		// 100 below the photo button's -60. The 96-wide tiled background lies one unit behind the
		// 80-wide button, leaving an 8-unit rim on each side.
		topRight = Anchor("Right", Anchor("Top", colorMenu.transform, RelativePositionMode.RelativeToHeight, 0.5f), RelativePositionMode.RelativeToWidth, 0.5f);
		GameObject colorBackground = SceneKit.Widget<UITiledSprite>("ColorButtonBackground", topRight, new Vector3(-60, -160, 1), new Vector3(96, 96, 1)).gameObject;
		GameObject colorButton = SceneKit.Button("ColorButton", topRight, new Vector3(-60, -160, 0), new Vector3(80, 80, 1), null, null);
		colorButton.AddComponent<PaintButton>().menu = menu;

		// Colour wheel at the screen's centre, scaled with the screen (ColorWheelInit reads its grandparent's scale).
		GameObject anchor = SceneKit.Obj("ColorWheelAnchor", Stretched("ColorWheelRoot", ui, new Vector3(0, 0, 8)).transform, Vector3.zero);
		GameObject wheelObject = SceneKit.Obj("ColorWheel", anchor.transform, Vector3.zero);
		// Covers the screen so a press outside the rings reaches the wheel and closes it.
		wheelObject.AddComponent<BoxCollider>().size = new Vector3(4000, 4000, 1);
		ColorWheelInit wheel = wheelObject.AddComponent<ColorWheelInit>();
		wheel.anchor = anchor;
		wheel.menu = menu;
		wheel.blockColorButton = colorButton;
		wheel.outerIndicator = SceneKit.Widget<UISprite>("OuterIndicator", wheelObject.transform, Vector3.zero, new Vector3(50, 34, 1)).gameObject;
		wheel.innerIndicator = SceneKit.Widget<UISprite>("InnerIndicator", wheelObject.transform, Vector3.zero, new Vector3(40, 30, 1)).gameObject;
		// The preview block's camera shows the ring's hole (UIViewport), under the UI camera in depth.
		Camera preview = SceneKit.Obj("ColorWheelCamera", anchor.transform, new Vector3(0, 0, -20)).AddComponent<Camera>();
		// Mask 8192 is layer 13, the layer of the ColoredBlock prefab. Clearing only depth draws
		// the preview over the cameras drawn before it.
		preview.cullingMask = 8192;
		preview.depth = 1.5f;
		preview.clearFlags = CameraClearFlags.Depth;
		UIViewport viewport = preview.gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = uiCamera;
		// The two corners span a 120-unit square around the wheel's centre, from (-60, 60) to (60,
		// -60), and they scale with the wheel.
		viewport.topLeft = SceneKit.Obj("ViewTopLeft", wheelObject.transform, new Vector3(-60, 60, 0)).transform;
		viewport.bottomRight = SceneKit.Obj("ViewBottomRight", wheelObject.transform, new Vector3(60, -60, 0)).transform;
		wheel.perspectiveCam = preview.gameObject;
		// At z -1 the close button is nearer the UI camera than the wheel's screen-wide collider,
		// so a press on it reaches the button, which sends DidSelectColor to the menu object.
		GameObject close = SceneKit.Button("ColorWheelClose", anchor.transform, new Vector3(150, 150, -1), new Vector3(50, 50, 1), menu.gameObject, "DidSelectColor");
		// This is deactivated only after every child exists. The wheel starts hidden, and the menu
		// keeps the references it needs to show it.
		anchor.SetActive(false);
		menu.colorWheel = wheel;
		menu.colorWheelAnchor = anchor;
		menu.colorWheelCloseButton = close;
		menu.colorWheelButton = colorButton;
		menu.colorWheelButtonBackground = colorBackground;
		menu.backButton = quit;
		menu.photoButton = photoIcon;

		// Characters button and panel at the bottom edge: the buttons rest at y -50 and slide up to 30.
		Transform bottom = Anchor("Bottom", ui, RelativePositionMode.RelativeToHeight, -0.5f);
		// Anchor creates the object at the origin; this line sets its z to 10, matching the other
		// menu roots.
		bottom.localPosition = new Vector3(0, 0, 10);
		CharacterPanel panel = SceneKit.Obj("CharacterPanel", bottom, Vector3.zero).AddComponent<CharacterPanel>();
		// With no characters, the panel gets an empty button array and no buttons are made.
		GameObject[] characters = touchController.characters ?? new GameObject[0];
		panel.buttons = new SelectCharacterButton[characters.Length];
		for (int i = 0; i < characters.Length; i++) {
			// Buttons are 110 apart and centred on x 0. With three characters, (i - 1) * 110 gives
			// -110, 0 and 110; with four, (i - 1.5) * 110 gives -165, -55, 55 and 165.
			GameObject button = SceneKit.Button("Select" + characters[i].name, panel.transform, new Vector3((i - (characters.Length - 1) * 0.5f) * 110, -50, 0), new Vector3(90, 90, 1), null, null);
			panel.buttons[i] = button.AddComponent<SelectCharacterButton>();
			panel.buttons[i].targetCharacter = characters[i];
			panel.buttons[i].panel = panel;
		}
		// The panel starts hidden, and ShowCharacters receives it as characterPanelHolder.
		panel.gameObject.SetActive(false);
		// A flat ring spinning under the camera target, which follows the selected character.
		GameObject ring = SceneKit.Obj("SelectedIndicator", touchController.cameraTarget.transform, Vector3.up * 0.05f);
		ring.transform.localRotation = Quaternion.Euler(90, 0, 0);
		ring.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		ring.AddComponent<SelectedIndicator>();
		ShowCharacters toggle = SceneKit.Button("CharactersButton", bottom, new Vector3(0, 50, 0), new Vector3(90, 90, 1), null, null).AddComponent<ShowCharacters>();
		toggle.characterPanelHolder = panel.gameObject;
		toggle.menu = menu;
		menu.charactersToggleButton = toggle;
		menu.characterPanel = panel;

		// The character toggle, not the panel, is handed over as the character menu's root.
		levelStart.characterMenuHolder = toggle.gameObject;
		levelStart.mainMenuHolder = mainMenu;
		levelStart.colorMenuHolder = colorMenu;
	}

	/// <summary>
	/// Makes an object carrying AndroidNGUIRelativePosition with the given mode and ratio, and
	/// returns its transform for children to hang under. Build uses ratios of 0.5 and -0.5 for the
	/// screen's edges.
	/// </summary>
	static Transform Anchor(string name, Transform parent, RelativePositionMode mode, float ratio) {
		AndroidNGUIRelativePosition position = SceneKit.Obj(name, parent, Vector3.zero).AddComponent<AndroidNGUIRelativePosition>();
		position.positioningMode = mode;
		position.positioningRatio = ratio;
		return position.transform;
	}

	/// <summary>
	/// Children of the returned object take its stretch, so the colour wheel and photo panel keep
	/// their share of the screen at any screen height.
	/// </summary>
	static GameObject Stretched(string name, Transform parent, Vector3 localPosition) {
		GameObject go = SceneKit.Obj(name, parent, localPosition);
		go.AddComponent<AndroidNGUIStretch>().relativeSize = StretchSize;
		return go;
	}

	[Prefab("GUI/ColorWheelOuter")]
	static GameObject ColorWheelOuter() {
		return Swatch("ColorWheelOuter", new Vector3(46, 30, 1));
	}

	[Prefab("GUI/ColorWheelInner")]
	static GameObject ColorWheelInner() {
		return Swatch("ColorWheelInner", new Vector3(36, 26, 1));
	}

	/// <summary>
	/// No parent is passed, so Obj leaves the default layer and the layer is set to 13 here. The
	/// sprite's name doubles as its spriteName.
	/// </summary>
	static GameObject Swatch(string name, Vector3 scale) {
		UISprite sprite = SceneKit.Widget<UISprite>(name, null, Vector3.zero, scale);
		sprite.gameObject.layer = 13;
		sprite.spriteName = name;
		return sprite.gameObject;
	}

	[Prefab("BuildingObjects/ColoredBlock")]
	static GameObject ColoredBlock() {
		// The root's layer is set before the child is made, so Obj copies 13 onto Block, which the
		// preview camera's mask 8192 draws.
		GameObject root = SceneKit.Obj("ColoredBlock", null, Vector3.zero);
		root.layer = 13;
		root.transform.localScale = Vector3.one * 3;
		GameObject block = SceneKit.Obj("Block", root.transform, Vector3.zero);
		block.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		root.AddComponent<ColoredBlock>().block = block;
		return root;
	}

	// A card that slides in from above and out below; its fade plane dims the screen behind it.
	[Prefab("Photo")]
	static GameObject Photo() {
		// root.layer is set first so the photo and fade planes inherit 13 through Obj.
		GameObject root = SceneKit.Obj("Photo", null, Vector3.zero);
		root.layer = 13;
		root.AddComponent<BoxCollider>().size = new Vector3(4000, 4000, 1);
		PhotoFrame frame = root.AddComponent<PhotoFrame>();
		frame.photoPlane = SceneKit.Obj("PhotoPlane", root.transform, new Vector3(0, 0, -1));
		frame.photoPlane.transform.localScale = new Vector3(410, 307, 1);
		frame.photoPlane.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
		frame.fadePlane = SceneKit.Obj("FadePlane", root.transform, Vector3.zero);
		frame.fadePlane.transform.localScale = new Vector3(4000, 4000, 1);
		// The fade plane starts as fully transparent black, and targetFadeAlpha 0.6 is the dimness
		// PhotoFrame aims for. The 410 by 307 photo plane lies one unit in front of it.
		frame.fadePlane.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { color = new Color(0, 0, 0, 0) };
		frame.targetFadeAlpha = 0.6f;
		frame.moveIn = Tween(root, new Vector3(0, 1000, 0), Vector3.zero);
		frame.moveOut = Tween(root, Vector3.zero, new Vector3(0, -1000, 0));
		return root;
	}

	/// <summary>
	/// Each tween lasts half a second and is added disabled so it does not play when created. The
	/// card gets two of them: one sliding in from y 1000 to 0, and one leaving from 0 to -1000.
	/// </summary>
	static TweenPosition Tween(GameObject go, Vector3 from, Vector3 to) {
		TweenPosition tween = go.AddComponent<TweenPosition>();
		tween.from = from;
		tween.to = to;
		tween.duration = 0.5f;
		tween.enabled = false;
		return tween;
	}
}
