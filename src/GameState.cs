/*
 * Lazily created singleton keeping level and menu state between scenes; an empty levelToLoad means
 * a new level.
 */
using UnityEngine;

public class GameState {
    private static GameState instance;

	public string levelToLoad;
	public int currentMenuPage;

    public bool didShowMenu = false;

    /// <summary>
    /// A second construction logs an error and leaves the first instance in place.
    /// </summary>
    public GameState() {
        if (instance != null) {
            Debug.LogError("ERROR!");
            return;
        }
        instance = this;
    }

    public static GameState Instance {
        get {
            if (instance == null) {
                new GameState();
            }
            return instance;
        }
    }
}
