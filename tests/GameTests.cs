/*
 * Drives the game end to end through Harness: each test boots, starts a new game, then feeds
 * Harness.Run scripted steps and asserts on the scene. The steps are waits in seconds, and taps,
 * downs, moves and ups on named objects or screen pixels, with a trailing 1 marking the second
 * finger of a pinch. The helpers turn scene state into comparable values: Controls gives the HUD
 * control names in holder order, Yaw the camera's world yaw, and MoveFrom a move step placed
 * relative to a HUD object on screen. Some asserts read PlayerPrefs counters that persist across
 * Harness.Restart, so the order of steps within a test matters.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// MainScene's game part: level start, tutorial, touch and camera, control sets, sound; then the
// rules they rest on.
public class GameTests {
	/// <summary>
	/// Strips the "(Clone)" suffix from each holder's name so sets compare against prefab names;
	/// Assert.Equal on the array also checks their order.
	/// </summary>
	static string[] Controls() {
		return Harness.Find<ToolController>().toolHolders.Cast<GameObject>().Select(o => o.name.Replace("(Clone)", "")).ToArray();
	}

	/// <summary>
	/// World yaw in degrees; tests compare differences, e.g. G3 expects a 100-pixel one-finger drag
	/// to add 25 degrees.
	/// </summary>
	static float Yaw() {
		return Camera.main.transform.rotation.eulerAngles.y;
	}

	/// <summary>
	/// The waits let the character menu open (0.8 s) before its Select button is tapped, and let
	/// the selection settle (0.3 s) after; Select("PaintMan") taps SelectPaintMan.
	/// </summary>
	static void Select(string name) {
		Harness.Run("tap CharactersButton", "wait 0.8", "tap Select" + name, "wait 0.3");
	}

	/// <summary>
	/// Projects the HUD object's collider centre through HUDCamera into screen pixels, adds the
	/// offset and truncates to int: a centre at (100.7, 80.2) with dx 300 and dy 0 gives "move 400
	/// 80".
	/// </summary>
	static string MoveFrom(string hudObject, float dx, float dy) {
		Vector3 p = Harness.Named("HUDCamera").camera.WorldToScreenPoint(Harness.Named(hudObject).collider.bounds.center);
		return "move " + (int)(p.x + dx) + " " + (int)(p.y + dy);
	}

	/// <summary>
	/// NewGame(true) here ends with BlockManLegacy selected; the level loads between 0.4 and 0.6 s,
	/// and the camera pan has finished by 2.8 s.
	/// </summary>
	[Fact]
	public void G1_NewGameLoadsHalfASecondInThenPansToCharacterAndShowsMenusAndControls() {
		Harness.Boot();
		Harness.NewGame(true);
		LevelStart start = Harness.Find<LevelStart>();
		Harness.Run("wait 0.4");
		Assert.False(start.levelLoaded);
		// Before loading, the camera still sits at its start point (0, 20, 50).
		Assert.True(Vector3.Distance(new Vector3(0, 20, 50), Camera.main.transform.position) < .01f);
		Harness.Run("wait 0.2");
		Assert.True(start.levelLoaded);
		Assert.False(Harness.Named("QuitButton").activeInHierarchy);
		Harness.Run("wait 2.2");
		Character man = Harness.Selected();
		Assert.Equal("BlockManLegacy", man.name);
		Assert.True(Harness.Find<CameraController>().enabled);
		// The pan ends one unit above the character plus cameraOffsetFromCharacter, within 0.1.
		Assert.True(Vector3.Distance(man.transform.position + Vector3.up + start.cameraOffsetFromCharacter, Camera.main.transform.position) < .1f);
		Assert.True(Harness.Named("QuitButton").activeInHierarchy && Harness.Named("ColorButton").activeInHierarchy && Harness.Named("CharactersButton").activeInHierarchy);
		Assert.Equal(new[] { "ToggleButton", "BlockWalkButton", "Lever" }, Controls());
	}

	/// <summary>
	/// NewGame(false) on fresh data plays the JumpMan demo: no character is selected and yaw is
	/// clamped until about 16 s in, when JumpMan is handed over.
	/// </summary>
	[Fact]
	public void G2_FirstNewGamePlaysJumpManDemoThenGivesControlsThenMenus() {
		Harness.Boot();
		Harness.NewGame(false);
		Harness.Run("wait 3");
		JumpMan jumpMan = Harness.Find<JumpMan>();
		CameraController cameraController = Harness.Find<CameraController>();
		Assert.Null(Harness.Selected());
		Assert.True(cameraController.clampYawAngle);
		Assert.Equal(2f, Harness.Find<StretchMan>().height);
		float highest = 0;
		// Samples the height every 0.1 s for 3 s and keeps the maximum, since a single sample
		// could miss the top of the jump.
		for (int i = 0; i < 30; i++) {
			Harness.Run("wait 0.1");
			highest = Mathf.Max(highest, jumpMan.transform.position.y);
		}
		Assert.True(highest > .5f);
		// Its jump and walk carry it over the block at x -1.
		Harness.Run("wait 3");
		Assert.True(jumpMan.transform.position.x < -2);
		Harness.Run("wait 7");
		Assert.Equal(jumpMan, Harness.Selected());
		Assert.False(cameraController.clampYawAngle);
		Assert.Equal(new[] { "WalkButton", "JumpButton", "Lever" }, Controls());
		Assert.False(Harness.Named("CharactersButton").activeInHierarchy);

		// Each control used 3 s: the character menu; a character change after the one the tutorial made: the rest.
		Harness.Run("tap WalkButton(Clone)", "tap WalkButton(Clone)", "tap JumpButton(Clone)", "tap JumpButton(Clone)");
		// Drags the lever 300 px right of its centre and lets go; 1.1 s later the character menu
		// is shown but the quit button is not.
		Harness.Run("down Lever(Clone)", MoveFrom("Lever(Clone)", 300, 0), "up", "wait 1.1");
		Assert.True(Harness.Named("CharactersButton").activeInHierarchy);
		Assert.False(Harness.Named("QuitButton").activeInHierarchy);
		Harness.Run("wait 1");
		// Changing character after the tutorial's own selection brings the remaining menus within
		// 2 s.
		Select("PaintMan");
		Harness.Run("wait 2");
		Assert.True(Harness.Named("QuitButton").activeInHierarchy && Harness.Named("ColorButton").activeInHierarchy);
	}

	/// <summary>
	/// After PaintMan is tapped, a 100-pixel drag orbits 25 degrees (0.25 per pixel), and a pinch
	/// zoom divides the camera distance by how much the finger spread grows.
	/// </summary>
	[Fact]
	public void G3_TapSelectsCharacterCameraFollowsOneFingerOrbitsPinchZooms() {
		Harness.Boot();
		Harness.NewGame(true);
		Harness.Run("wait 3", "tap PaintMan", "wait 2");
		GameObject paintMan = Harness.Named("PaintMan");
		Assert.Equal("PaintMan", Harness.Selected().name);
		// The selection plays the "select" effect, recorded in AudioSource.played.
		Assert.Contains("select", AudioSource.played);
		Vector3 target = Harness.Find<CameraController>().target.transform.position;
		Assert.True(Vector3.Distance(paintMan.transform.position, target) < .5f);

		float yaw = Yaw();
		Harness.Run("down 500 400", "move 600 400", "up");
		Assert.InRange(Yaw() - yaw, 24.9f, 25.1f);
		float distance = Vector3.Distance(Camera.main.transform.position, target);
		// Two fingers 200 px apart (at 400 and 600) spread to 400 px apart (at 300 and 700);
		// doubling the spread should halve the distance, so the ratio must lie in 0.45 to 0.55.
		Harness.Run("down 400 400", "down 600 400 1", "move 300 400", "move 700 400 1", "up", "up 1");
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, target) / distance, .45f, .55f);

		// With the colour wheel open, a press on a control only closes the wheel.
		Vector3 position = paintMan.transform.position;
		// The Ball drag moves 100 px up and is held for 0.5 s; had it driven PaintMan, the
		// position check below would fail.
		Harness.Run("tap ColorButton", "wait 0.5", "down Ball(Clone)", MoveFrom("Ball(Clone)", 0, 100), "wait 0.5", "up", "wait 1");
		Assert.False(Harness.Named("ColorWheelAnchor").activeSelf);
		Assert.Equal(position, paintMan.transform.position);
	}

	/// <summary>
	/// Each row is a character name followed by its controls in holder order; selecting every
	/// character in turn also replaces the first set's holders.
	/// </summary>
	[Fact]
	public void G4_EachCharacterBringsItsControlSetScaledToTheScreen() {
		Harness.Boot();
		Harness.NewGame(true);
		Harness.Run("wait 4");
		// Kept before switching, so the test can later check that the first holder was destroyed
		// and that its switch model never turned.
		GameObject first = (GameObject)Harness.Find<ToolController>().toolHolders[0];
		Transform switchModel = first.GetComponent<HUDBlockSwitch>().switchRotate.transform;
		string[][] sets = {
			new[] { "BlockCharacter2", "ToggleButton", "BlockWalkButton", "Lever" },
			new[] { "PaintMan", "PaintButton", "Ball" },
			new[] { "CraneMan", "Ball", "CraneButton", "Lever" },
			new[] { "StretchMan", "Ball", "CubeButton", "StretchWheel" },
			new[] { "BallCharacter", "Ball", "PaintBallToggleButton" },
			new[] { "JumpMan", "WalkButton", "JumpButton", "Lever" }
		};
		foreach (string[] set in sets) {
			Select(set[0]);
			Assert.Equal(set[0], Harness.Selected().name);
			Assert.Equal(set.Skip(1), Controls());
			// No two controls of a set overlap on the screen.
			ArrayList holders = Harness.Find<ToolController>().toolHolders;
			foreach (GameObject holder in holders) {
				// Holder scale is 1024/4000 = 0.256, checked to four decimal places.
				Assert.Equal(1024 / 4000f, holder.transform.localScale.x, 4);
				Bounds a = holder.collider.bounds;
				foreach (GameObject other in holders) {
					Bounds b = other.collider.bounds;
					// Two axis-aligned boxes are disjoint when one box's min is beyond the other's
					// max on x or on y; depth is ignored.
					Assert.True(holder == other || a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y, holder.name + " overlaps " + other.name);
				}
			}
		}
		// Relies on a destroyed Object comparing equal to null.
		Assert.True(first == null);
		// The switch that died untouched kept its start pose (on).
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, switchModel.localRotation), 1);
	}

	/// <summary>
	/// AudioManager holds nine sources: eight take effects in turn and the ninth keeps the looping
	/// music; 3D sounds go to at most five child sources named "3D audio".
	/// </summary>
	[Fact]
	public void G16_EffectsTakeTurnsOverEightSourcesThreeDOverFiveMusicApart() {
		Harness.Boot();
		Harness.NewGame(true);
		Harness.Run("wait 3");
		AudioSource[] sources = Harness.Named("AudioManager").GetComponents<AudioSource>();
		Assert.Equal(9, sources.Length);
		AudioManager.Play("theme", true);
		for (int i = 0; i < 8; i++) {
			AudioManager.Play("effect" + i);
		}
		string[] clips = sources.Take(8).Select(s => s.clip.name).ToArray();
		// Sorted, because the test asserts which effects landed, not which source each one landed
		// on.
		Assert.Equal(Enumerable.Range(0, 8).Select(i => "effect" + i), clips.OrderBy(c => c));
		AudioManager.Play("effect8");
		// A ninth effect takes the source that held effect0, the oldest.
		Assert.Equal("effect8", sources[System.Array.IndexOf(clips, "effect0")].clip.name);
		Assert.Equal("theme", sources[8].clip.name);
		Assert.True(sources[8].loop && sources[8].isPlaying);

		Character[] characters = Harness.Find<TouchController>().characters.Select(c => c.GetComponent<Character>()).ToArray();
		for (int i = 0; i < 6; i++) {
			AudioManager.Play3D("bump" + i, characters[i].transform);
		}
		// After six 3D plays on six characters, the first has no "3D audio" child, while
		// characters 1 to 5 each hold their own clip.
		Assert.DoesNotContain(characters[0].GetComponentsInChildren<AudioSource>(), s => s.name == "3D audio");
		for (int i = 1; i < 6; i++) {
			Assert.Equal("bump" + i, characters[i].transform.Find("3D audio").audio.clip.name);
		}
	}

	/// <summary>
	/// newLevelsStarted counts new games across restarts; loading a saved level neither raises the
	/// count nor plays the tutorial.
	/// </summary>
	[Fact]
	public void NewGameCounterAndOnceOnlyTutorialPickTheLevelSavedLevelsLeaveThem() {
		Harness.Boot();
		Harness.NewGame(false);
		Harness.Run("wait 0.6");
		Assert.True(Harness.Find<LevelStart>().GetWillPlayTutorial());
		Assert.True(World.Instance.hasBlockAtPosition(new Vector3(1, 0, 0)));
		Assert.Equal(1, PlayerPrefs.GetInt("hasPlayedTutorial"));

		// Counter 2: no tutorial, empty level; counter 3 (3 + 2 a multiple of 5): newLevel1's column of four.
		Harness.Restart(Harness.data);
		Harness.NewGame(false);
		Harness.Run("wait 0.6");
		Assert.False(Harness.Find<LevelStart>().GetWillPlayTutorial());
		Assert.Equal(2, PlayerPrefs.GetInt("newLevelsStarted"));
		Assert.False(World.Instance.hasBlockAtPosition(new Vector3(1, 0, 0)));
		Harness.Restart(Harness.data);
		Harness.NewGame(false);
		Harness.Run("wait 0.6");
		Assert.Equal(4, World.Instance.blockHeightForPosition(new Vector3(4, 0, 4)));

		VoxelChunks chunks = new VoxelChunks();
		// Builds one block at (7, 0, 7) in a fresh VoxelChunks and writes it to saved.xml in the
		// data folder.
		chunks.addBlockAtPosition(new Vector3(7, 0, 7), 3, 0);
		string path = Path.Combine(Harness.data, "saved.xml");
		new WorldSaveContainer().SaveWorld(chunks, path);
		// Set before the scene loads, and cleared once the level is in after 0.6 s.
		GameState.Instance.levelToLoad = path;
		Engine.LoadScene("MainScene");
		Harness.Run("wait 0.6");
		GameState.Instance.levelToLoad = null;
		Assert.True(World.Instance.hasBlockAtPosition(new Vector3(7, 0, 7)));
		Assert.False(World.Instance.hasBlockAtPosition(new Vector3(4, 0, 4)));
		// The count stays at 3 because loading the saved level did not start a new one.
		Assert.Equal(3, PlayerPrefs.GetInt("newLevelsStarted"));
		Assert.False(Harness.Find<LevelStart>().GetWillPlayTutorial());
	}

	[Fact]
	public void CharactersStopAtPlayAreaEdgeAndBeforeOtherCharacters() {
		Harness.Boot();
		Harness.NewGame(true);
		Harness.Run("wait 3");
		TouchController touch = Harness.Find<TouchController>();
		BlockManLegacy legacy = Harness.Find<BlockManLegacy>();
		legacy.transform.position = new Vector3(30, 0, 5);
		// A yaw of 90 turns forward to +x, so the walk heads further past x = 30.
		legacy.transform.rotation = Quaternion.Euler(0, 90, 0);
		legacy.ButtonPressed(true);
		Harness.Run("wait 1");
		Assert.Equal(new Vector3(30, 0, 5), legacy.transform.position);
		legacy.transform.position = new Vector3(1, 0, -2);
		Harness.Run("wait 1");
		// At (1, 0, -2) facing +x the character stays put, but once turned to face +z it walks,
		// passing z = -1.5 within 0.6 s.
		Assert.Equal(new Vector3(1, 0, -2), legacy.transform.position);
		legacy.transform.rotation = Quaternion.identity;
		Harness.Run("wait 0.6");
		Assert.True(legacy.transform.position.z > -1.5f);
		legacy.ButtonPressed(false);

		BlockCharacter2 figure = Harness.Find<BlockCharacter2>();
		touch.SelectCharacter(figure.gameObject, true);
		figure.transform.position = new Vector3(0, 0, -1);
		figure.ButtonPressed(true);
		Harness.Run("wait 1");
		Assert.Equal(new Vector3(0, 0, -1), figure.transform.position);
		figure.transform.position = new Vector3(-3, 0, 30);
		figure.ButtonPressed(true);
		Harness.Run("wait 1");
		Assert.Equal(new Vector3(-3, 0, 30), figure.transform.position);

		JumpMan jumpMan = Harness.Find<JumpMan>();
		touch.SelectCharacter(jumpMan.gameObject, true);
		jumpMan.transform.position = new Vector3(-28, 0, 10);
		jumpMan.transform.rotation = Quaternion.Euler(0, -90, 0);
		jumpMan.ButtonPressed(true);
		Harness.Run("wait 1");
		// Precision 1 compares x rounded to one decimal place: walking out from x = -28, JumpMan
		// stops at -29.
		Assert.Equal(-29, jumpMan.transform.position.x, 1);
	}

	/// <summary>
	/// Touches that start on a UI button or on a control must not orbit the camera, a hidden
	/// control ignores presses, and toolSet picks the control set when a character is selected.
	/// </summary>
	[Fact]
	public void ToolRoutingKeepsFingersOnTheirControlLeavesUiAloneAndPicksSetByToolSet() {
		Harness.Boot();
		Harness.NewGame(true);
		Harness.Run("wait 3");
		float yaw = Yaw();
		Harness.Run("down CharactersButton", "move 900 100", "up");
		Assert.Equal(yaw, Yaw());

		BlockManLegacy legacy = Harness.Find<BlockManLegacy>();
		Harness.Run("down Lever(Clone)", MoveFrom("Lever(Clone)", 300, 80), "wait 0.1");
		Assert.NotEqual(0, legacy.wheelDirection);
		Assert.Equal(yaw, Yaw());
		Harness.Run("up", "wait 1");

		ToolController tools = Harness.Find<ToolController>();
		Vector3 position = legacy.transform.position;
		// Tool 1 is BlockWalkButton in this set (ToggleButton, BlockWalkButton, Lever); once it is
		// hidden, a press where it was neither sets walkButtonDown nor moves the character.
		tools.GetTools()[1].HideHUD();
		Harness.Run("down BlockWalkButton(Clone)", "wait 0.5");
		Assert.False(legacy.walkButtonDown);
		Assert.Equal(position, legacy.transform.position);
		Harness.Run("up");

		// Set 3 brings no controls; a set not listed brings the crane's.
		TouchController touch = Harness.Find<TouchController>();
		// JumpMan is selected first, so that selecting the legacy character again after its
		// toolSet changes is a change of character.
		touch.SelectCharacter(Harness.Named("JumpMan"), true);
		legacy.toolSet = 3;
		touch.SelectCharacter(legacy.gameObject, true);
		Assert.Empty(Controls());
		Harness.Find<PaintMan>().toolSet = 9;
		touch.SelectCharacter(Harness.Named("PaintMan"), true);
		Assert.Equal(new[] { "Ball", "CraneButton", "Lever" }, Controls());
	}
}
