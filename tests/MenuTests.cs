using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu scene: start, play and back, the level grid; then the grid's rules.
public class MenuTests {
	// Slot k of the grid's page on a 1024 x 768 screen: 3 columns and 2 rows, 300 px apart.
	static string Slot(int k) {
		// k = 0 gives (212, 534), the new-game slot; k = 4 is column 1, row 1, which gives (512,
		// 234).
		return "tap " + (512 + (k % 3 - 1) * 300) + " " + (534 - k / 3 * 300);
	}

	static string[] SlotPaths() {
		// Paths come back in the grid's child order.
		return Harness.Named("LevelGrid").GetComponentsInChildren<LevelButton>().Select(b => b.path).ToArray();
	}

	// n saved levels with thumbnails, a day apart; returned newest first.
	static string[] Levels(int n) {
		byte[] png = new Texture2D(4, 4).EncodeToPNG();
		string[] paths = new string[n];
		for (int i = 0; i < n; i++) {
			// Each level gets its own ten-digit part, so no two names collide.
			string path = Path.Combine(Harness.data, (1700000000 + i) + "-2024-1-" + (i + 1) + "-0-0-0VERSION3.xml");
			File.WriteAllText(path, "<x/>");
			File.WriteAllBytes(path + ".png", png);
			// Write times a day apart order the levels: level i is newer than level i - 1.
			File.SetLastWriteTime(path, new DateTime(2024, 1, 1).AddDays(i));
			// Levels are stored back to front, so with n = 2 the second level written is paths[0].
			paths[n - 1 - i] = path;
		}
		return paths;
	}

	static void OpenGrid() {
		// The 1.2 s wait covers the camera tween that runs before the grid appears.
		Harness.Run("wait 0.1", "tap PlayButton", "wait 1.2");
		Assert.True(Harness.Named("LevelGrid").activeSelf);
	}

	[Fact]
	public void M1_StartCountsLaunchesAndEscapeQuitsFirstVisit() {
		Harness.Boot();
		Harness.Run("wait 0.2");
		// The count survives a restart on the same data directory and reaches 2.
		Assert.Equal("App Started {count=1}", TBGrowTool.events.Last());
		Assert.Equal(1, PlayerPrefs.GetInt("save_snapshots_enabled"));
		Assert.Equal(1f, AudioListener.volume);
		Assert.False(Harness.Named("LevelGrid").activeSelf);
		// On a first visit, Escape asks to quit.
		Harness.Run("key Escape");
		Assert.True(Engine.quitRequested);

		Harness.Restart(Harness.data);
		Harness.Run("wait 0.2");
		Assert.Equal("App Started {count=2}", TBGrowTool.events.Last());
	}

	[Fact]
	public void M2_PlayShowsGridAfterTweenAndBackBringsPlayBack() {
		Harness.Boot();
		// At 0.5 s the buttons are already hidden, but the grid is not yet shown.
		Harness.Run("wait 0.1", "tap PlayButton", "wait 0.5");
		Assert.False(Harness.Named("PlayButton").activeSelf);
		Assert.False(SettingsButton.sharedInstance.gameObject.activeSelf);
		Assert.False(Harness.Named("LevelGrid").activeSelf);
		// Once the grid shows, Escape no longer quits.
		Harness.Run("wait 0.7", "key Escape");
		Assert.True(Harness.Named("LevelGrid").activeSelf);
		Assert.Equal(Harness.Named("Camera Level Select Position").transform.position, Camera.main.transform.position);
		Assert.False(Engine.quitRequested);

		Harness.Run("tap BackButton", "wait 1.2");
		Assert.False(Harness.Named("LevelGrid").activeSelf);
		Assert.True(Harness.Named("PlayButton").activeSelf);
		Assert.True(SettingsButton.sharedInstance.gameObject.activeSelf);
		Assert.Equal(new Vector3(0, 3, -12), Camera.main.transform.position);

		// Standard output is captured to catch the browser line the tap prints. The finally
		// restores it even if the tap throws, so later output is not swallowed.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Harness.Run("tap ForParents");
		}
		finally {
			Console.SetOut(console);
		}
		Assert.Contains("browser: http://kids-apps.example/for-parents-builders-android/?in_app=true", output.ToString());
	}

	[Fact]
	public void M3_TapOnSavedLevelOpensItInMainScene() {
		Harness.Boot();
		string[] levels = Levels(2);
		OpenGrid();
		// Slot 1 holds levels[0], the newest level, because slot 0 is the new-game slot.
		Harness.Run(Slot(1), "wait 0.1");
		Assert.Equal(levels[0], GameState.Instance.levelToLoad);
		Assert.True(GameState.Instance.didShowMenu);
		Assert.Equal("MainScene", Engine.sceneName);
	}

	// A return from a level

	[Fact]
	public void ReturnFromLevelLandsAtLevelSelectOnTheKeptPage() {
		Harness.Boot();
		Levels(8);
		// Setting these flags as if returning from a level makes the scene open at level select,
		// on the kept page.
		GameState.Instance.didShowMenu = true;
		GameState.Instance.currentMenuPage = 1;
		Engine.LoadScene("MenuScene");
		Harness.Run("wait 0.1");
		Assert.Equal(Harness.Named("Camera Level Select Position").transform.position, Camera.main.transform.position);
		Assert.False(Harness.Named("PlayButton").activeSelf);
		Harness.Run("wait 1.1", "key Escape");
		Assert.True(Harness.Named("LevelGrid").activeSelf);
		// Eight levels plus the new-game slot fill page 0 with six, leaving three for page 1.
		Assert.Equal(3, SlotPaths().Length);
		Assert.False(Engine.quitRequested);
	}

	// The parental lock

	[Fact]
	public void PlayIsIgnoredWhileTheParentalLockShows() {
		Harness.Boot();
		ParentalLock.visible = true;
		try {
			Harness.Run("wait 0.1", "tap PlayButton", "wait 1.2");
		}
		finally {
			// The static flag is reset in finally, so a failing run does not leave later tests
			// locked.
			ParentalLock.visible = false;
		}
		Assert.True(Harness.Named("PlayButton").activeSelf);
		Assert.False(Harness.Named("LevelGrid").activeSelf);
	}

	// The grid's rules

	[Fact]
	public void GridShowsNewSlotThenNewestFirstInPagesOfSix() {
		Harness.Boot();
		string[] levels = Levels(8);
		OpenGrid();
		Harness.Run("wait 0.1");
		// Page 0 shows the empty new-game path, then the five newest levels.
		Assert.Equal(new[] { "" }.Concat(levels.Take(5)), SlotPaths());
		foreach (GridItem item in Harness.Named("LevelGrid").GetComponentsInChildren<GridItem>()) {
			Assert.True(item.didLoadImage);
			Assert.False(item.spinner.activeSelf);
		}

		Harness.Run("tap NextPage");
		Assert.Equal(1, GameState.Instance.currentMenuPage);
		// Page 1 holds levels 5 to 7, the oldest. A second NextPage tap stays on this last page.
		Assert.Equal(levels.Skip(5), SlotPaths());
		Harness.Run("tap NextPage");
		Assert.Equal(1, GameState.Instance.currentMenuPage);
		// Two PreviousPage taps stop at page 0.
		Harness.Run("tap PreviousPage", "tap PreviousPage");
		Assert.Equal(0, GameState.Instance.currentMenuPage);
		Assert.Equal(6, SlotPaths().Length);
	}

	[Fact]
	public void DeleteModeFirstTapArmsSecondDeletesThatLevelsFiles() {
		Harness.Boot();
		string[] levels = Levels(2);
		OpenGrid();
		Harness.Run("tap DeleteMode");
		Assert.True(Harness.Named("DeleteOn").activeSelf);
		GridDeleteButton[] deletes = Harness.Named("LevelGrid").GetComponentsInChildren<GridDeleteButton>();
		Assert.Equal(2, deletes.Length);
		// Delete buttons sit only on saved levels, never on the new-game slot.
		Assert.DoesNotContain(deletes, d => d.parentButton.path == "");

		// The first tap only arms the button and hides its normal sprite. The second tap deletes
		// the newest level and its thumbnail, and the grid refills.
		Harness.Run("tap DeleteLevel");
		Assert.True(File.Exists(levels[0]));
		Assert.False(deletes[0].normalSprite.activeSelf);
		Harness.Run("tap DeleteLevel");
		Assert.False(File.Exists(levels[0]));
		Assert.False(File.Exists(levels[0] + ".png"));
		Assert.True(File.Exists(levels[1]));
		Assert.Equal(new[] { "", levels[1] }, SlotPaths());

		Harness.Run("tap DeleteMode");
		Assert.False(Harness.Named("DeleteOn").activeSelf);
		Assert.Empty(Harness.Named("LevelGrid").GetComponentsInChildren<GridDeleteButton>());
	}

	[Fact]
	public void NewSlotOpensANewGame() {
		Harness.Boot();
		Levels(1);
		OpenGrid();
		Harness.Run(Slot(0), "wait 0.1");
		// An empty levelToLoad means a new game.
		Assert.Equal("", GameState.Instance.levelToLoad);
		Assert.Equal("MainScene", Engine.sceneName);
	}
}
