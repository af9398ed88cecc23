using UnityEngine;

// MainScene's seven characters: each a root named after its class, on a free cell facing +z, with its
// model, clips or animator states and fields.
public static class Characters {
	// In the order of the character panel: the block figures, paint, crane, stretch, ball and jump.
	public static GameObject[] Build() {
		return new GameObject[] {
			BlockManLegacy(new Vector3(-2, 0, -2)),
			BlockCharacter2(new Vector3(2, 0, -2)),
			Root<PaintMan>(new Vector3(-4, 0, -2), 1, new Color(.9f, .3f, .6f), .45f).gameObject,
			Root<CraneMan>(new Vector3(4, 0, -2), 2, new Color(1, .8f, .1f), .45f).gameObject,
			Root<StretchMan>(new Vector3(-6, 0, -2), 4, new Color(.3f, .8f, .3f), .45f).gameObject,
			BallCharacter(new Vector3(6, 0, -2)),
			JumpMan(Vector3.zero)
		};
	}

	// The root (with a CharacterController whose box stands on y 0 when radius > 0) and its model child.
	static T Root<T>(Vector3 position, int toolSet, Color color, float radius) where T : Character {
		GameObject root = SceneKit.Obj(typeof(T).Name, null, position);
		if (radius > 0) {
			CharacterController controller = root.AddComponent<CharacterController>();
			controller.center = Vector3.up;
			controller.radius = radius;
		}
		T character = root.AddComponent<T>();
		character.toolSet = toolSet;
		character.characterModel = Part("Model", root.transform, Vector3.up, Vector3.one * .9f, color);
		return character;
	}

	static GameObject Part(string name, Transform parent, Vector3 localPosition, Vector3 scale, Color color) {
		GameObject go = SceneKit.Obj(name, parent, localPosition);
		go.transform.localScale = scale;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { color = color };
		return go;
	}

	// Legacy clips: Walk loops (played at double speed, a cell each cycle); Stomp1-3 break the block 0.3 s in.
	static GameObject BlockManLegacy(Vector3 position) {
		BlockManLegacy man = Root<BlockManLegacy>(position, 0, new Color(.2f, .5f, 1), .45f);
		Animation animation = man.characterModel.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip("Idle", 1, WrapMode.Loop);
		animation.AddClip("Walk", .5f, WrapMode.Loop);
		animation.AddClip("Toggle", .5f);
		animation.AddClip("Stop", .3f);
		animation.AddClip("TurnLeft", .6f);
		animation.AddClip("TurnRight", .6f);
		for (int i = 1; i <= 3; i++) {
			animation.AddClip("Stomp" + i, .6f + .2f * i);
		}
		// The backpack sits less than half a cell behind, so a drop lands in the cell being left.
		man.cubeParent = SceneKit.Obj("CubeParent", man.characterModel.transform, new Vector3(0, .3f, -.35f));
		man.blockInBackpack = Part("BlockInBackpack", man.cubeParent.transform, Vector3.zero, Vector3.one * .5f, Color.white);
		return man.gameObject;
	}

	// Animator states Idle (default), Walk, TurnLeft, TurnRight, Stomp1-3 on Moving, TurnLeft, TurnRight, StompMagnitude.
	static GameObject BlockCharacter2(Vector3 position) {
		BlockCharacter2 man = Root<BlockCharacter2>(position, 0, new Color(.1f, .7f, .9f), .45f);
		Animator animator = man.characterModel.AddComponent<Animator>();
		animator.AddState("Idle", 1, true);
		animator.AddState("Walk", .5f, true);
		// A turn taken at a step's end wins over the held walk.
		foreach (string turn in new string[] { "TurnLeft", "TurnRight" }) {
			animator.AddState(turn, .4f, false, turn == "TurnLeft" ? -90 : 90);
			animator.AddTransition("Idle", turn, .1f, turn);
			animator.AddTransition(turn, "Idle", .1f, "exitTime");
		}
		animator.AddTransition("Idle", "Walk", .1f, "Moving");
		animator.AddTransition("Walk", "Idle", .1f, "!Moving");
		for (int i = 1; i <= 3; i++) {
			animator.AddState("Stomp" + i, .6f + .1f * i, false);
			animator.AddTransition("Idle", "Stomp" + i, .1f, "StompMagnitude=" + i);
			animator.AddTransition("Stomp" + i, "Idle", .1f, "exitTime");
		}
		man.blockHolder = SceneKit.Obj("BlockHolder", man.characterModel.transform, new Vector3(0, .3f, -.35f));
		return man.gameObject;
	}

	// The ball rolls under the body; the fur plays FurBallOn/Off; the splatter's rate and the rolling sound follow its speed.
	static GameObject BallCharacter(Vector3 position) {
		BallCharacter ball = Root<BallCharacter>(position, 5, new Color(.6f, .4f, .9f), .7f);
		Transform model = ball.characterModel.transform;
		model.localPosition = Vector3.zero;
		model.localScale = Vector3.one;
		ball.characterModel.AddComponent<Animator>();
		ball.ball = Part("Ball", model, Vector3.up * .7f, Vector3.one * 1.4f, new Color(.6f, .4f, .9f));
		ball.character = Part("Character", model, Vector3.up * 1.6f, Vector3.one * .6f, Color.white);
		ball.furBall = Part("FurBall", ball.character.transform, Vector3.zero, Vector3.one * 1.2f, new Color(.8f, .6f, 1));
		Animation fur = ball.furBall.AddComponent<Animation>();
		fur.playAutomatically = false;
		fur.AddClip("FurBallOn", .5f, WrapMode.ClampForever);
		fur.AddClip("FurBallOff", .5f, WrapMode.ClampForever);
		ball.splatter = SceneKit.Obj("Splatter", ball.transform, Vector3.zero).AddComponent<ParticleSystem>();
		ball.splatter.emissionRate = 0;
		AudioSource audio = ball.gameObject.AddComponent<AudioSource>();
		audio.clip = Resources.Load("audio/ballPainting") as AudioClip;
		audio.loop = true;
		audio.playOnAwake = false;
		return ball.gameObject;
	}

	// JumpMan moves its own transform; its box collider lets a tap find it and keeps others out.
	static GameObject JumpMan(Vector3 position) {
		JumpMan man = Root<JumpMan>(position, 6, new Color(1, .4f, .2f), 0);
		BoxCollider box = man.gameObject.AddComponent<BoxCollider>();
		box.center = Vector3.up;
		box.size = new Vector3(.9f, 2, .9f);
		return man.gameObject;
	}
}
