/*
 * Drives a booted game through scripted taps, holds, key presses and waits, then checks scene
 * objects, world state and files in the data directory. The waits in each Harness.Run script
 * advance game time, so tween lengths, fades, input locks and the autosave interval are all tested
 * through them. NewGame opens a fresh level with its menus showing. Wheel turns a distance and
 * angle on the colour wheel into a screen tap. Saves lists the saved levels that the save and
 * autosave tests count.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// MainScene's menus: colour wheel, character menu, photo, save and leave; then their rules.
public class MainMenuTests {
	// A new game (tutorial already played) from the menu, its menus shown.
	static void NewGame() {
		Harness.Boot();
		Harness.NewGame(true);
		// The menus are only checked after the 3.5 s wait, once the level has finished opening.
		Harness.Run("wait 3.5");
		Assert.True(Harness.Named("QuitButton").activeInHierarchy);
	}

	// A tap on the wheel, units from its centre at an angle in degrees (the wheel scales with the screen).
	static string Wheel(float units, float degrees) {
		// r is the distance in screen pixels. With a wheel scale of 1, 95 units at 101.25 degrees
		// gives cos ≈ -0.195 and sin ≈ 0.981, a tap near (493.5, 477.2).
		float r = units * Harness.Named("ColorWheelRoot").transform.localScale.x, a = degrees * Mathf.Deg2Rad;
		// InvariantCulture keeps a dot as the decimal separator, so the tap command reads the same
		// under any locale. (512, 384) is taken as the wheel's centre.
		return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", 512 + r * Mathf.Cos(a), 384 + r * Mathf.Sin(a));
	}

	static string[] Saves() {
		// Thumbnails are the save's path plus .png, so they end in .png and are not listed here.
		return Directory.GetFiles(Harness.data, "*VERSION3.xml");
	}

	[Fact]
	public void G12_PaintButtonOpensWheelOfTableColoursAndARingTapPicksTheColour() {
		NewGame();
		Harness.Run("tap ColorButton", "wait 0.2");
		Assert.True(Harness.Named("ColorWheel").activeInHierarchy);
		Assert.False(Harness.Named("QuitButton").activeInHierarchy);
		// The swatches come in hierarchy order. The first 16 are outer-ring clones carrying block
		// colours 0 to 15, and the next 16 are inner-ring clones carrying 16 to 31.
		ColorSwatch[] swatches = Harness.Named("ColorWheel").GetComponentsInChildren<ColorSwatch>();
		Assert.Equal(32, swatches.Length);
		for (int i = 0; i < 32; i++) {
			Assert.Equal(i < 16 ? "ColorWheelOuter(Clone)" : "ColorWheelInner(Clone)", swatches[i].name);
			Assert.Equal(World.Instance.colorForBlockType(i), swatches[i].GetComponent<UISprite>().color);
		}
		// 95 units falls in the inner ring, and 101.25 degrees is the middle of sector 4 of 16
		// (each 22.5 degrees), so the pick is colour 16 + 4 = 20.
		Harness.Run(Wheel(95, 101.25f));
		Assert.Equal(20, World.Instance.currentColor);
		// A tap far above the centre lands outside the rings, which closes the wheel and brings
		// the menu buttons back.
		Harness.Run("tap 512 100");
		Assert.False(Harness.Named("ColorWheelAnchor").activeSelf);
		Assert.True(Harness.Named("ColorButton").activeInHierarchy && Harness.Named("QuitButton").activeInHierarchy);
	}

	[Fact]
	public void G13_CharactersButtonOpensPanelAndATapSelectsAndClosesIt() {
		NewGame();
		// The 0.8 s wait lets the panel slide in. The JumpMan entry then sits at y 30; after a
		// selection it returns to -50 and the button stands at 50.
		Harness.Run("tap CharactersButton", "wait 0.8");
		Assert.Equal(30f, Harness.Named("SelectJumpMan").transform.localPosition.y);
		Harness.Run("tap SelectJumpMan", "wait 1");
		Assert.Equal("JumpMan", Harness.Find<ToolController>().activeCharacter.name);
		Assert.Equal(-50f, Harness.Named("SelectJumpMan").transform.localPosition.y);
		Assert.Equal(50f, Harness.Named("CharactersButton").transform.localPosition.y);
	}

	[Fact]
	public void G14_PhotoHidesMenusSavesWithLogoSlidesInAndATapBringsMenusBack() {
		NewGame();
		Harness.Run("tap PhotoButton", "wait 0.2");
		Assert.False(Harness.Named("QuitButton").activeInHierarchy || Harness.Named("ColorButton").activeInHierarchy);
		// After 2.5 s the frame rests at its home position and the shot has been written as
		// photo1.png in the gallery folder.
		Harness.Run("wait 2.5");
		PhotoFrame frame = Harness.Find<PhotoFrame>();
		Assert.Equal(Vector3.zero, frame.transform.localPosition);
		Assert.True(File.Exists(Path.Combine(Harness.data, "gallery", "photo1.png")));
		Texture2D shot = (Texture2D)frame.photoPlane.renderer.material.mainTexture;
		// A pixel near the lower-right corner differs from one near the lower-left; this is how
		// the test sees the logo stamped into the shot.
		Assert.NotEqual(shot.GetPixel(10, 10), shot.GetPixel(shot.width - 52, 36));
		Harness.Run("tap Photo", "wait 1");
		Assert.False(frame.gameObject.activeSelf);
		Assert.True(Harness.Named("QuitButton").activeInHierarchy && Harness.Named("PhotoIcon").activeInHierarchy);
		Assert.False(Harness.Find<MainSceneMenu2>().isTakingPhoto);
	}

	[Fact]
	public void G15_BackButtonFadesSavesLevelWithThumbnailAndLoadsMenu() {
		NewGame();
		// Holding the walk button for 0.5 s leaves a block at (-2, 0, -2), which the save must
		// contain. At 0.3 s after Back the fade is under way but the scene is still MainScene.
		Harness.Run("down BlockWalkButton(Clone)", "wait 0.5", "up", "wait 0.5", "tap QuitButton", "wait 0.3");
		Assert.Equal("MainScene", Engine.sceneName);
		Assert.True(Harness.Find<CameraFade>().alpha > 0.5f);
		Harness.Run("wait 0.5");
		Assert.Equal("MenuScene", Engine.sceneName);
		string save = Saves().Single();
		// The name is a ten-digit part, then six dash-separated numbers, then the VERSION3 suffix.
		Assert.Matches(@"/\d{10}-\d+-\d+-\d+-\d+-\d+-\d+VERSION3\.xml$", save);
		Assert.Contains("<Block x=\"-2\" y=\"0\" z=\"-2\" type=\"1\" />", File.ReadAllText(save));
		Assert.True(File.Exists(save + ".png"));
	}

	// Outside 80 to 180 units a press closes; 80 to 110 picks the inner ring, 110 to 139 the outer, beyond nothing.
	[Fact]
	public void WheelPicksByRingAndSectorAndClosesOutsideTheRings() {
		NewGame();
		// Each case is {units, degrees, expected colour or -1 for no change, 1 if the wheel stays
		// open}. By these cases the sector is the angle divided by 22.5, rounded down: 350 degrees
		// on the outer ring gives 15, and 190 on the inner ring gives 16 + 8 = 24.
		float[][] cases = {
			new float[] { 125, 350, 15, 1 }, new float[] { 115, 30, 1, 1 }, new float[] { 95, 190, 24, 1 },
			new float[] { 85, 0, 16, 1 }, new float[] { 150, 45, -1, 1 }, new float[] { 60, 0, -1, 0 }, new float[] { 200, 0, -1, 0 },
		};
		foreach (float[] c in cases) {
			// The colour is reset to 3 each round, so a -1 case can check that nothing was picked.
			World.Instance.currentColor = 3;
			Harness.Run("tap ColorButton", "wait 0.1", Wheel(c[0], c[1]));
			Assert.Equal(c[2] < 0 ? 3 : (int)c[2], World.Instance.currentColor);
			Assert.Equal(c[3] > 0, Harness.Named("ColorWheelAnchor").activeSelf);
			// A pick, or a press between the rings, leaves the wheel open, so it is closed before
			// the next case reopens it.
			if (c[3] > 0) {
				Harness.Run("tap ColorWheelClose");
				Assert.False(Harness.Named("ColorWheelAnchor").activeSelf);
			}
		}
	}

	[Fact]
	public void PhotoLocksMenusAndABlockBreakLocksPhotoAndBackFor2Point5Seconds() {
		NewGame();
		// With snapshots disabled, the photo is shown but not written; the gallery check below
		// relies on this.
		PlayerPrefs.SetInt("save_snapshots_enabled", 0);
		MainSceneMenu2 menu = Harness.Find<MainSceneMenu2>();
		Harness.Run("tap PhotoButton", "wait 0.5");
		// Called directly while the photo is being taken, these open nothing.
		menu.ShowColorWheel();
		menu.ShowCharacterMenu();
		Assert.False(Harness.Named("ColorWheelAnchor").activeSelf || Harness.Named("CharacterPanel").activeSelf);
		// The frame ignores taps while it slides in and fades.
		Harness.Run("tap Photo", "wait 1");
		Assert.True(Harness.Find<PhotoFrame>().gameObject.activeSelf);
		// Two seconds after the first tap, the frame accepts a tap and closes.
		Harness.Run("wait 1", "tap Photo", "wait 1");
		Assert.False(Directory.Exists(Path.Combine(Harness.data, "gallery")));

		// This block gives the held walk button something to break; after 1.2 s it is gone.
		World.Instance.addBlockAtPosition(new Vector3(-2, 0, 0), 5, 0);
		Harness.Run("down BlockWalkButton(Clone)", "wait 1.2", "up", "tap PhotoButton", "key Escape", "wait 0.5");
		Assert.False(World.Instance.hasBlockAtPosition(new Vector3(-2, 0, 0)));
		// Right after the break, the Photo tap and the Escape press both do nothing: no frame
		// appears and the scene stays MainScene.
		Assert.False(Harness.Named("PhotoButton").collider.enabled || Harness.Named("QuitButton").collider.enabled);
		Assert.Null(Harness.Find<PhotoFrame>());
		Assert.Equal("MainScene", Engine.sceneName);
		// 0.5 s plus 2 s after the release, the 2.5 s lock has run out.
		Harness.Run("wait 2");
		Assert.True(Harness.Named("PhotoButton").collider.enabled && Harness.Named("QuitButton").collider.enabled);
	}

	[Fact]
	public void ResaveKeepsTheTimestampAndDeletesTheOldFiles() {
		Harness.Boot();
		// Marking the tutorial as played lets the saved level open straight into play.
		PlayerPrefs.SetInt("hasPlayedTutorial", 1);
		string old = Path.Combine(Harness.data, "1234567890-2000-1-1-0-0-0VERSION3.xml");
		File.WriteAllText(old, "<World><blocks><Block x=\"3\" y=\"0\" z=\"3\" type=\"7\" /></blocks><ground /></World>");
		File.WriteAllBytes(old + ".png", new Texture2D(4, 4).EncodeToPNG());
		// tap 512 534 hits the grid's second slot, which is the saved level, because slot 0 is the
		// new-game slot.
		Harness.Run("wait 0.1", "tap PlayButton", "wait 1.2", "tap 512 534", "wait 3.5");
		Assert.Equal(old, GameState.Instance.levelToLoad);
		// Escape saves. The new file keeps the old ten-digit prefix under a new name, and the old
		// pair of files is removed.
		Harness.Run("key Escape", "wait 1");
		string save = Saves().Single();
		Assert.StartsWith(Path.Combine(Harness.data, "1234567890-"), save);
		Assert.NotEqual(old, save);
		Assert.True(File.Exists(save + ".png"));
		Assert.False(File.Exists(old + ".png"));
		Assert.Contains("type=\"7\"", File.ReadAllText(save));

		// An autosave and a save within the same second share a name: the level must survive. The level
		// reopens on the character and camera offset it was saved with.
		Harness.Run("wait 1", "tap 512 534", "wait 3.5", "tap CharactersButton", "wait 0.8", "tap SelectStretchMan",
			"down 512 600", "move 700 600", "up", "wait 3");
		// The drag from (512, 600) to (700, 600) moved the camera, so its offset is recorded
		// before saving.
		Vector3 offset = Harness.Find<CameraOffsetCalculator>().GetOffset();
		Harness.Run("key Escape", "wait 1");
		save = Saves().Single();
		Harness.Run("wait 1", "tap 512 534", "wait 10.5");
		Assert.Equal(save, GameState.Instance.levelToLoad);
		Assert.IsType<StretchMan>(Harness.Selected());
		Assert.True(Vector3.Distance(offset, Harness.Find<CameraOffsetCalculator>().GetOffset()) < 1.5f);
		Harness.Run("pause", "resume", "key Escape", "wait 1");
		Assert.StartsWith(Path.Combine(Harness.data, "1234567890-"), Saves().Single());
	}

	[Fact]
	public void PauseAutosavesAtMostEvery10Seconds() {
		NewGame();
		// This first pause, about 3.5 s into play, writes nothing.
		Harness.Run("pause", "resume");
		Assert.Empty(Saves());
		// About 10 s in, the pause writes a save, which also becomes the level to load.
		Harness.Run("wait 6.5", "pause", "resume");
		string save = Saves().Single();
		Assert.Equal(save, GameState.Instance.levelToLoad);
		// The file is deleted so the next checks can tell whether a new autosave happened.
		File.Delete(save);
		// 5 s after the last autosave nothing is written; at 10.5 s a new file is.
		Harness.Run("wait 5", "pause", "resume");
		Assert.Empty(Saves());
		Harness.Run("wait 5.5", "pause", "resume");
		Assert.Single(Saves());
		Assert.Equal("MainScene", Engine.sceneName);
	}
}
