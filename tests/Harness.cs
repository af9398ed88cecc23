using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does, in a new data folder, and feeds it the player's script lines.
public static class Harness {
	public static string data;

	public static void Boot() {
		Restart(Path.Combine(Path.GetTempPath(), "blocks-test-" + Guid.NewGuid().ToString("N")));
	}

	// A new run of the player on the given data folder.
	public static void Restart(string folder) {
		data = folder;
		GameState.Instance.levelToLoad = null;
		GameState.Instance.currentMenuPage = 0;
		GameState.Instance.didShowMenu = false;
		Character.allCharacters.Clear();
		Program.Boot(data);
	}

	public static void Run(params string[] lines) {
		foreach (string line in lines) {
			Program.Run(line);
		}
	}

	// A new game from the menu's new-level slot; with tutorialPlayed the tutorial flag is stored first.
	public static void NewGame(bool tutorialPlayed) {
		if (tutorialPlayed) {
			PlayerPrefs.SetInt("hasPlayedTutorial", 1);
		}
		Run("wait 0.1", "tap PlayButton", "wait 1.2", "tap LevelButton");
		Assert.Equal("MainScene", Engine.sceneName);
	}

	public static GameObject Named(string name) {
		return Engine.SceneObjects().First(o => o.name == name);
	}

	public static Character Selected() {
		return Find<ToolController>().activeCharacter;
	}

	public static T Find<T>() where T : UnityEngine.Object {
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}
}
