using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does, in a new data folder, and feeds it the player's script lines.
public static class Harness {
	public static string data;

	public static void Boot() {
		data = Path.Combine(Path.GetTempPath(), "blocks-test-" + Guid.NewGuid().ToString("N"));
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

	public static T Find<T>() where T : UnityEngine.Object {
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}
}
