using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// Each character driven through its HUD controls from a new (empty) level, then the rules
// they rest on: the play area, the overlap check, stomp heights and the height wheel's snapping.
public class ControlTests {
	static Vector3 P(float x, float y, float z) { return new Vector3(x, y, z); }

	static World W { get { return World.Instance; } }

	static void StartLevel(string character) {
		Harness.Boot();
		Harness.NewGame(true);
		Harness.Run("wait 5");
		if (character != null) {
			Harness.Run("tap CharactersButton", "wait 1", "tap Select" + character, "wait 2");
		}
	}

	// The control's collider centre on the screen, through the HUD camera.
	static Vector2 At(string control) {
		Vector3 p = GameObject.Find("HUDCamera").camera.WorldToScreenPoint(GameObject.Find(control + "(Clone)").collider.bounds.center);
		return new Vector2(p.x, p.y);
	}

	static string Move(Vector2 p) {
		return string.Format(CultureInfo.InvariantCulture, "move {0} {1}", p.x, p.y);
	}

	static void Hold(string control, float seconds) {
		Harness.Run("down " + control + "(Clone)", "wait " + seconds.ToString(CultureInfo.InvariantCulture), "up");
	}

	// Pushes the lever's handle sideways, lets go and waits for the turn.
	static void Lever(bool right) {
		Harness.Run("down Lever(Clone)", Move(At("Lever") + new Vector2(right ? 100 : -100, 0)), "wait 0.1", "up", "wait 1");
	}

	// Drags the ball control by (dx, dy) pixels a frame.
	static void Roll(float dx, float dy, int frames) {
		Vector2 p = At("Ball");
		Harness.Run("down Ball(Clone)");
		for (int i = 1; i <= frames; i++) {
			Harness.Run(Move(p + new Vector2(dx, dy) * i));
		}
		Harness.Run("up");
	}

	// Drags the height wheel up by steps (a unit of its own is one step; 384 pixels a HUD unit), ending
	// slow enough to snap.
	static void Stretch(float steps) {
		Vector2 p = At("StretchWheel");
		float pixels = steps * GameObject.Find("StretchWheel(Clone)").transform.lossyScale.y * 384;
		Harness.Run("down StretchWheel(Clone)");
		for (int i = 1; i <= 10; i++) {
			Harness.Run(Move(p + new Vector2(0, pixels * i / 10)));
		}
		Harness.Run(Move(p + new Vector2(0, pixels + 1)), "up", "wait 3");
	}

	static Vector3 Facing(Character c) {
		return c.characterModel.transform.forward;
	}

	static void Near(Vector3 expected, Vector3 actual) {
		Assert.True(Vector3.Distance(expected, actual) < .01f, "expected " + expected + ", was " + actual);
	}

	static bool Played(string prefix) {
		return AudioSource.played.Any(n => n.StartsWith(prefix));
	}

	static int Ground(Vector3 at) {
		return W.chunks.ground[Mathf.RoundToInt(at.x) + 29, Mathf.RoundToInt(at.z) + 29];
	}

	static int Type(Vector3 at, int layer) {
		return W.chunks.blocks[Mathf.RoundToInt(at.x) + 29, layer - 1, Mathf.RoundToInt(at.z) + 29].type;
	}

	static void Column(Vector3 at, int height, int type) {
		for (int y = 0; y < height; y++) {
			W.addBlockAtPosition(at, type, y);
		}
	}

	[Fact]
	public void G5BlockManLegacyDropsStompsAndTurns() {
		StartLevel(null);
		Character man = Harness.Selected();
		Assert.IsType<BlockManLegacy>(man);
		Column(P(-2, 0, 1), 1, 5);
		Hold("BlockWalkButton", 1);
		Assert.Equal(W.currentColor + 1, Type(P(-2, 0, -2), 1));
		Assert.True(W.hasBlockAtPosition(P(-2, 0, -1), 1));
		Assert.False(W.hasBlockAtPosition(P(-2, 0, 1), 1));
		Near(P(-2, 0, 0), man.transform.position);
		// The stomped block shatters in its colour, with particles and a break sound.
		Transform shard = GameObject.FindGameObjectsWithTag("ShatteredBlockShard").First(s => s.activeInHierarchy).transform;
		Assert.Equal(W.colorForBlockType(4), shard.renderer.materials[1].color);
		Assert.Equal(P(-2, 0, 1), shard.parent.parent.position);
		Assert.NotNull(GameObject.Find("BlockManDestroyParticle1(Clone)"));
		Assert.True(Played("blockBreak"));

		Harness.Run("tap ToggleButton(Clone)", "wait 1");
		Hold("BlockWalkButton", .15f);
		Harness.Run("wait 1");
		Near(P(-2, 0, 1), man.transform.position);
		Assert.False(W.hasBlockAtPosition(P(-2, 0, 0), 1));
		Lever(true);
		Assert.Equal(1, Facing(man).x, 3);
	}

	[Fact]
	public void G6BlockCharacter2DropsAnimatedBlocksAndStomps() {
		StartLevel("BlockCharacter2");
		Character man = Harness.Selected();
		Column(P(2, 0, 0), 1, 5);
		Harness.Run("down BlockWalkButton(Clone)", "wait 0.2");
		// The dropped block animates in before it becomes a world block.
		Assert.NotNull(GameObject.Find("BlockManAnimatedBlock(Clone)"));
		Assert.False(W.hasBlockAtPosition(P(2, 0, -2), 1));
		Harness.Run("wait 1.8");
		Assert.True(W.hasBlockAtPosition(P(2, 0, -2), 1));
		Assert.True(Played("blockBreak"));
		Assert.True(man.transform.position.z >= 0);
		// A lever push during the held walk turns it at the step's end, with one rotate sound.
		AudioSource.played.Clear();
		Harness.Run("down Lever(Clone) 1", Move(At("Lever") + new Vector2(100, 0)) + " 1", "wait 0.2", "up 1", "wait 1");
		Assert.Equal(1, Facing(man).x, 3);
		Assert.Single(AudioSource.played, n => n == "rotate");
		Harness.Run("up", "wait 2");
		Lever(false);
		Assert.Equal(1, Facing(man).z, 3);
	}

	[Fact]
	public void G7BallRollsWithTheCameraPaintsAndCoasts() {
		StartLevel("BallCharacter");
		Character ball = Harness.Selected();
		// A drag on the world turns the camera first.
		Harness.Run("down 200 500", "move 300 500", "move 400 500", "up", "wait 1");
		Assert.InRange(Camera.main.transform.eulerAngles.y, 30, 60);
		Vector3 start = ball.transform.position;
		Roll(0, 20, 10);
		Vector3 moved = ball.transform.position - start;
		Vector3 ahead = Camera.main.transform.forward;
		ahead.y = 0;
		Assert.True(Vector3.Dot(moved.normalized, ahead.normalized) > .99f);
		Assert.True(Played("ballRolling"));
		Harness.Run("wait 3");
		Vector3 rest = ball.transform.position;
		Assert.True((rest - start).magnitude > moved.magnitude + 1);
		Harness.Run("wait 1");
		Near(rest, ball.transform.position);
		foreach (Vector3 at in new Vector3[] { start, (start + rest) / 2, rest }) {
			Assert.Equal(W.currentColor + 1, Ground(at));
		}

		Harness.Run("tap PaintBallToggleButton(Clone)", "wait 1");
		Roll(20, 0, 10);
		Harness.Run("wait 3");
		Assert.True((ball.transform.position - rest).magnitude > 2);
		Assert.Equal(0, Ground(ball.transform.position));
	}

	[Fact]
	public void G8JumpManWalksJumpsOntoBlocksAndTurns() {
		StartLevel("JumpMan");
		Character man = Harness.Selected();
		Column(P(0, 0, 2), 1, 3);
		Hold("WalkButton", 1);
		Assert.InRange(man.transform.position.z, 1, 1.5f);
		Assert.Equal(0, man.transform.position.y);
		Harness.Run("down WalkButton(Clone)", "down JumpButton(Clone) 1", "wait 0.1", "up 1", "wait 0.3", "up", "wait 1");
		Assert.Equal(1, man.transform.position.y);
		Assert.Equal(2, Mathf.RoundToInt(man.transform.position.z));
		Lever(true);
		Assert.Equal(1, Facing(man).x, 3);
	}

	[Fact]
	public void G9StretchManSetsHeightAndPlacesCube() {
		StartLevel("StretchMan");
		Character man = Harness.Selected();
		Roll(-20, 0, 5);
		Harness.Run("wait 3");
		Vector3 at = man.transform.position;
		Assert.True(at.x < -7);
		Stretch(2);
		Assert.Equal(2, man.height, 2);
		Harness.Run("tap CubeButton(Clone)", "wait 1");
		Vector3 front = at + Facing(man);
		Assert.Equal(3, W.blockHeightForPosition(front));
		Assert.Equal(3, W.chunks.lowestBlockHeight(front));
		Assert.Equal(W.currentColor + 1, Type(front, 3));
	}

	[Fact]
	public void G10PaintShotPaintsGroundAndBlocks() {
		StartLevel("PaintMan");
		AudioSource.played.Clear();
		Harness.Run("tap PaintButton(Clone)", "wait 0.2");
		Assert.Equal(0, Ground(P(-4, 0, 1)));
		Harness.Run("wait 0.8");
		Assert.Equal(W.currentColor + 1, Ground(P(-4, 0, 1)));
		PaintSplatter splatter = Harness.Find<PaintSplatter>();
		Assert.True(splatter.splash.isPlaying && splatter.drops.isPlaying);
		Assert.Equal(W.colorForBlockType(W.currentColor), splatter.splash.renderer.material.color);
		Assert.True(Played("paintSplash"));

		Column(P(-4, 0, 1), 2, 9);
		Harness.Run("tap PaintButton(Clone)", "wait 1.5");
		Assert.Equal(W.currentColor + 1, Type(P(-4, 0, 1), 2));
		Assert.Equal(9, Type(P(-4, 0, 1), 1));
	}

	[Fact]
	public void G11CraneDropsBlocksAndTurns() {
		StartLevel("CraneMan");
		Character crane = Harness.Selected();
		Harness.Run("tap CraneButton(Clone)", "wait 0.2");
		Assert.False(W.hasBlockAtPosition(P(4, 0, -2), 1));
		// A second drop within the first one's fall lands on top of it.
		Harness.Run("wait 1.3", "tap CraneButton(Clone)", "tap CraneButton(Clone)", "wait 1.5");
		Assert.Equal(3, W.blockHeightForPosition(P(4, 0, -2)));
		Lever(true);
		Assert.Equal(1, crane.transform.forward.x, 3);
		Roll(0, 20, 5);
		Harness.Run("wait 3", "tap CraneButton(Clone)", "wait 1.5");
		Assert.True(crane.transform.position.z > 0);
		Assert.Equal(1, W.blockHeightForPosition(crane.transform.position));
	}

	// Each block figure, one cell inside the edge or two cells short of another character, walks on.
	[Theory]
	[InlineData("BlockManLegacy", false)]
	[InlineData("BlockCharacter2", false)]
	[InlineData("BlockManLegacy", true)]
	[InlineData("BlockCharacter2", true)]
	public void BlockFiguresStayInPlayAreaAndOffOthers(string figure, bool otherAhead) {
		StartLevel(figure);
		Character man = Harness.Selected();
		man.transform.position = P(man.transform.position.x, 0, otherAhead ? 0 : 29);
		Harness.Find<JumpMan>().transform.position = man.transform.position + P(0, 0, 3);
		Harness.Run("wait 0.2");
		Hold("BlockWalkButton", 2);
		Harness.Run("wait 1");
		Assert.Equal(otherAhead ? 2 : 30, Mathf.RoundToInt(man.transform.position.z));
	}

	// A column of one to three blocks ahead loses its top block; the shatter shows at that layer.
	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void StompBreaksTopOfColumnUpToThree(int height) {
		StartLevel(null);
		Column(P(-2, 0, -1), height, 5);
		Hold("BlockWalkButton", .5f);
		Assert.Equal(height - 1, W.blockHeightForPosition(P(-2, 0, -1)));
		Assert.Equal(height - 1, Harness.Find<BlockExplosion>().transform.position.y);
		Near(P(-2, 0, -2), Harness.Selected().transform.position);
	}

	// The wheel eases to the nearest whole step, within 0 and maxHeight (4).
	[Theory]
	[InlineData(1.4f, 1)]
	[InlineData(1.6f, 2)]
	[InlineData(-1f, 0)]
	[InlineData(9f, 4)]
	public void HeightWheelSnapsToWholeSteps(float steps, float height) {
		StartLevel("StretchMan");
		Stretch(steps);
		Assert.Equal(height, Harness.Selected().height, 2);
	}

	// The placed colour wheel control: a drag across its left side turns it by the small step, and at rest it
	// snaps to the middle of its colour's span.
	[Fact]
	public void ColorWheelControlTurnsAcrossItsLeftSideAndSnapsToItsColour() {
		StartLevel(null);
		Camera hud = GameObject.Find("HUDCamera").camera;
		HUDColorWheel wheel = new GameObject("Wheel").AddComponent<HUDColorWheel>();
		wheel.transform.position = hud.ScreenToWorldPoint(new Vector3(512, 384, 5));
		wheel.activeCamera = hud;
		wheel.targetCharacter = Harness.Selected();
		Harness.Run("wait 0.1");
		System.Func<float, Vector2> around = d => new Vector2(512 + 100 * Mathf.Cos(d * Mathf.Deg2Rad), 384 + 100 * Mathf.Sin(d * Mathf.Deg2Rad));
		wheel.FingerDown(0, around(179));
		foreach (float degrees in new[] { 179.5f, 180.5f, 181 }) {
			wheel.FingerMove(0, around(degrees));
		}
		wheel.FingerUp(0, Vector2.zero, 1);
		Harness.Run("wait 0.02");
		int color = W.currentColor;
		Harness.Run("wait 2");
		Assert.Equal(color, W.currentColor);
		Assert.Equal(90 + (color + .5f) * (360 / W.numberOfColors()), wheel.transform.rotation.eulerAngles.z, 1);
	}
}
