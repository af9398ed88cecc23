/*
 * Provides the single voxel world for a scene. The first access to Instance creates a World
 * object. That object sets up the chunks, reads the palette from the ColorSettings object and
 * pools 35 inactive box colliders. Half a second later it loads the saved level from GameState or
 * a starter level and tells LevelStart it is loaded. Most public methods pass straight through to
 * the chunk storage; setting currentColor raises changedActiveColor, and
 * UpdateCollidersForPosition moves pooled colliders over nearby block columns.
 */
using System.Collections;
using UnityEngine;

public class InitWorld : MonoBehaviour {
	private void Start () {
		// Reading World.Instance is what creates and sets up the world; TestInit itself does
		// nothing.
		World.Instance.TestInit();
	}
}
public class World : MonoBehaviour {

    public delegate void ChangedColorEventHandler (int color);

    public static World _instance;
    private int _currentColor;
    private ColorSettings colorSettings;
    private int colorCount;

    public event ChangedColorEventHandler changedActiveColor;

    public int currentColor {
        get {
            return _currentColor;
        }
        set {
            // The event fires on every set, even when the value is unchanged, and only when
            // handlers are attached.
            _currentColor = value;
            if (changedActiveColor != null) {
                changedActiveColor(_currentColor);
            }
        }
    }

    public static World Instance {
        get {
            if (_instance == null) {
                // Setup runs on first access, so the scene must already hold a ColorSettings
                // object, and a LevelStart by the time the level loads.
                _instance = new GameObject { name = "World" }.AddComponent<World>();
                _instance.InitWorld();
            }
            return _instance;
        }
    }

    public VoxelChunks chunks = new VoxelChunks();
    public void TestInit() {

    }

    private void InitWorld() {
        InitChunks();
        colorSettings = GameObject.Find("ColorSettings").GetComponent<ColorSettings>();
        InitColliders();
        colorCount = colorSettings.blockColors.Length;
        // Set after colorCount so listeners to changedActiveColor see a complete palette.
        currentColor = colorSettings.selectedColorOnStartup;
    }

    private ArrayList colliders = new ArrayList();
    private void InitColliders() {
        for (int i = 0; i < col_batch_size; i++) {
            GameObject colliderHolder = new GameObject();
            colliderHolder.name = "ColliderHolder " + i;
            colliderHolder.transform.parent = transform;
            colliderHolder.isStatic = false;
            colliderHolder.tag = "BlockCollider";
            colliderHolder.SetActive(false);
            BoxCollider b = colliderHolder.AddComponent<BoxCollider>();
			
            // Each collider is slightly narrower than a block and 10 tall; centred 4 above the
            // lowest block height, it spans from one below that height to nine above.
            b.size = new Vector3(0.96f, 10f, 0.96f);
            colliders.Add(colliderHolder);
        }
    }

    private void OnDestroy() {
        chunks.DestroyChunks();
        chunks = null;
    }

    private void InitChunks() {
        chunks.initChunks();
        StartCoroutine(createVoxels());
    }

    private IEnumerator createVoxels() {
        // The level loads half a second after chunk setup; LevelStart's camera pan waits on
        // levelLoaded meanwhile.
        yield return new WaitForSeconds(0.5f);
        LoadWorld (GameState.Instance.levelToLoad);
    }

    public Color colorForBlockType(int type) {
        // Out-of-range types are clamped to the ends of the palette, e.g. with eight colors -1
        // gives entry 0 and 12 gives entry 7; alpha is always forced to 1.
        if (type < 0) {
            type = 0;
        }
        else if (type >= colorSettings.blockColors.Length) {
            type = colorSettings.blockColors.Length - 1;
        }
        Color tempColor = colorSettings.blockColors[type];
        tempColor.a = 1;
        return tempColor;
    }

	public int numberOfColors() {
        return colorCount;
	}
	
	public int blockHeightForPosition(Vector3 position){
		return chunks.blockHeightForPosition(position);
	}
	
	public Vector3 blockCoordinatesForWorldPosition(Vector3 position){
		return chunks.blockCoordinatesForWorldPosition(position);
	}
	
	public Block removeBlockAtPosition(Vector3 position){
        return chunks.removeBlockAtPosition(position);
    }

    public Block removeBlockAtPosition(Vector3 position, int height) {
        return chunks.removeBlockAtPosition(position, height);
    }

    public void BreakBottomBlock(Vector3 position) {
        chunks.BreakBottomBlock(position);
    }

    public void BreakBottomThree(Vector3 position) {
        chunks.BreakBottomThree(position);
    }

    public void addBlockAtPosition(Vector3 position, Block block, int yPosition) {
        chunks.addBlockAtPosition(position, block, yPosition);
    }

    public void addBlockAtPosition(Vector3 position) {
        chunks.addBlockAtPosition(position);
	}

    public void addBlockAtPosition(Vector3 position, Block block) {
        chunks.addBlockAtPosition(position, block);
    }

    public void addBlockAtPosition(Vector3 position, int type, int height) {
        chunks.addBlockAtPosition(position, type, height);
    }

    public void paintAtPosition(Vector3 position, int type) {
        chunks.paintAtPosition(position, type);
    }

    public void paintGroundAtPosition(Vector3 position, int type) {
        chunks.paintGroundAtPosition(position, type);
    }

    public bool hasBlockAtPosition(Vector3 position, int height) {
        return chunks.hasBlockAtPosition(position, height);
    }

    public bool hasBlockAtPosition(Vector3 position) {
        // A column counts as occupied when its block height is positive.
        return chunks.blockHeightForPosition(position) > 0;
    }

    private int lowestBlockHeight(Vector3 position) {
        return chunks.lowestBlockHeight(position);
    }


    const int col_batch_size = 35;
    public void UpdateCollidersForPosition(Vector3 position) {
        int index = 0;
        Vector3 bCoords = Instance.blockCoordinatesForWorldPosition(position);
        bCoords.x += 0.5f;
        bCoords.z += 0.5f;

        // Scans the 7 by 7 cells around the position without the centre, so up to 48 occupied
        // cells compete for 35 colliders; empty cells get none.
        for (int ox = -3; ox < 4; ox++) {
            for (int oz = -3; oz < 4; oz++) {
                if (ox == 0 && oz == 0) {
                    continue;
                }

                int lowestHeight = lowestBlockHeight(bCoords + new Vector3(ox, 0, oz));
                if (lowestHeight > 0) {
                    Vector3 colliderPosition = Instance.blockCoordinatesForWorldPosition(bCoords + new Vector3(ox, 0, oz));
                    colliderPosition.y = lowestHeight + 4;
                    colliderPosition.x += 0.5f;
                    colliderPosition.z += 0.5f;

                    // The break leaves only the inner loop, so once the pool is used up the
                    // remaining cells are still checked but receive no collider.
                    if (index >= col_batch_size) {
                        break;
                    }
                    GameObject collider = (GameObject)colliders[index];
                    collider.SetActive(true);
                    collider.transform.position = colliderPosition;
                    index++;
                }
            }
        }

        // Colliders not placed in this call are turned off, so none stay at positions from an
        // earlier call.
        for (int i = index; i < colliders.Count; i++) {
            GameObject collider = (GameObject)colliders[i];
            collider.SetActive(false);
        }
    }

    public void disableColliders() {
        for (int i = 0; i < colliders.Count; i++) {
            GameObject collider = (GameObject)colliders[i];
            collider.SetActive(false);
        }
    }

    public void LoadWorld(string path) {
        LevelStart levelStart = (LevelStart)(FindObjectOfType(typeof(LevelStart)));
        // A new level gets a starter layout: newLevel0 for the tutorial, a numbered level on every
        // fifth new level, otherwise the empty level.
        if (string.IsNullOrEmpty(path)) {
            string newLevelName = "emptyLevel";
            if (levelStart.GetWillPlayTutorial()) {
                newLevelName = "newLevel0";
            }
            else {
                // E.g. counter 3 gives 5 and newLevel1, counter 8 gives 10 and newLevel2, counter
                // 33 gives 35 and, as 7 % 7 is 0, newLevel0.
                if ((levelStart.newLevelsStarted + 2) % 5 == 0) {
                    int newLevelsStarted = levelStart.newLevelsStarted + 2;
                    int level = (newLevelsStarted / 5) % 7;
                    newLevelName = "newLevel" + level;
                }
            }
            WorldSaveContainer.LoadNewWorld(chunks, newLevelName);
        }
        else {
            WorldSaveContainer.LoadWorld(chunks, path);
        }
        // Setting levelLoaded releases LevelStart's camera pan.
        levelStart.levelLoaded = true;
    }

}

/// <summary>
/// Plain record pairing a scene object with a position and a type.
/// </summary>
public class WorldObject{
    public GameObject worldObject;
    public Vector3 position;
    public int type;
}
