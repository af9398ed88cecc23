using UnityEngine;

// The HUD controls that ToolController copies under its panels: each on the HUD layer with its collider on the
// root and an animation node (enter and exit clips) holding the models the control animates or turns.
public static class HudPrefabs {
	static T Control<T>(string name, Vector3 colliderSize) where T : HUDModuleBase {
		GameObject root = new GameObject(name);
		root.layer = 12;
		root.AddComponent<BoxCollider>().size = colliderSize;
		T control = root.AddComponent<T>();
		control.animationNode = SceneKit.Obj("AnimationNode", root.transform, Vector3.zero);
		Animation animation = control.animationNode.AddComponent<Animation>();
		animation.clip = animation.AddClip("ControlEnter", .4f);
		animation.AddClip("ControlExit", .4f);
		control.enterAnimationName = "ControlEnter";
		control.exitAnimationName = "ControlExit";
		return control;
	}

	// A model under parent; with press clips it can play the buttons' LeftButtonDown and LeftButtonUp.
	static GameObject Model(string name, GameObject parent, bool pressClips) {
		GameObject model = SceneKit.Obj(name, parent.transform, Vector3.zero);
		model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		if (pressClips) {
			Animation animation = model.AddComponent<Animation>();
			animation.AddClip("LeftButtonDown", .1f);
			animation.AddClip("LeftButtonUp", .1f);
		}
		return model;
	}

	// Small enough that a button stays off the control beside it where ToolController places them.
	static readonly Vector3 ButtonSize = new Vector3(1.2f, 1.2f, 1);

	static GameObject Button(string name) {
		HUDButton control = Control<HUDButton>(name, ButtonSize);
		control.buttonModel = Model(name + "Model", control.animationNode, true);
		return control.gameObject;
	}

	[Prefab("HUD/controls/CubeButton")]
	static GameObject CubeButton() { return Button("CubeButton"); }

	[Prefab("HUD/controls/PaintButton")]
	static GameObject PaintButton() { return Button("PaintButton"); }

	[Prefab("HUD/controls/WalkButton")]
	static GameObject WalkButton() { return Button("WalkButton"); }

	[Prefab("HUD/controls/CraneButton")]
	static GameObject CraneButton() { return Button("CraneButton"); }

	[Prefab("HUD/controls/JumpButton")]
	static GameObject JumpButton() {
		HUDSecondButton control = Control<HUDSecondButton>("JumpButton", ButtonSize);
		control.buttonModel = Model("JumpButtonModel", control.animationNode, true);
		return control.gameObject;
	}

	[Prefab("HUD/controls/BlockWalkButton")]
	static GameObject BlockWalkButton() {
		HUDBlockWalkButton control = Control<HUDBlockWalkButton>("BlockWalkButton", ButtonSize);
		control.buttonModel = Model("BlockWalkButtonModel", control.animationNode, true);
		return control.gameObject;
	}

	[Prefab("HUD/controls/Ball")]
	static GameObject Ball() {
		HUDBall control = Control<HUDBall>("Ball", new Vector3(2.2f, 2.2f, 1));
		control.ball = Model("BallModel", control.animationNode, false);
		AudioSource audio = control.gameObject.AddComponent<AudioSource>();
		audio.clip = (AudioClip)Resources.Load("Audio/ballRolling", typeof(AudioClip));
		audio.loop = true;
		audio.playOnAwake = false;
		return control.gameObject;
	}

	// The painting switch of the block figures (ToggleButton) and of the ball (PaintBallToggleButton).
	static GameObject Switch(string name) {
		HUDBlockSwitch control = Control<HUDBlockSwitch>(name, ButtonSize);
		control.button = Model("SwitchButton", control.animationNode, true);
		control.switchRotate = Model("SwitchRotate", control.button, false);
		control.fingerDownAnimation = "LeftButtonDown";
		control.fingerUpAnimation = "LeftButtonUp";
		return control.gameObject;
	}

	[Prefab("HUD/controls/ToggleButton")]
	static GameObject ToggleButton() { return Switch("ToggleButton"); }

	[Prefab("HUD/controls/PaintBallToggleButton")]
	static GameObject PaintBallToggleButton() { return Switch("PaintBallToggleButton"); }

	// The height wheel: a drag of one collider unit is one step of height.
	[Prefab("HUD/controls/StretchWheel")]
	static GameObject StretchWheel() {
		HUDScrollWheel control = Control<HUDScrollWheel>("StretchWheel", new Vector3(1.5f, 4, 1));
		control.wheelModel = Model("WheelModel", control.animationNode, false);
		return control.gameObject;
	}

	// The lever pivots at its root, which HUDWheel keeps at (0, 180, z); its handle (the collider) stands above.
	[Prefab("HUD/controls/Lever")]
	static GameObject Lever() {
		HUDWheel control = Control<HUDWheel>("Lever", new Vector3(1.2f, 2.5f, 1));
		control.transform.rotation = Quaternion.Euler(0, 180, 0);
		((BoxCollider)control.collider).center = new Vector3(0, 1.25f, 0);
		Model("LeverModel", control.animationNode, false);
		return control.gameObject;
	}
}
