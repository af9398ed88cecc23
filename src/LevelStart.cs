/*
 * Runs the opening of an editing session. Awake counts new levels in PlayerPrefs and, for a new
 * level on the first run only, marks the tutorial to play. Start hides the menus and runs
 * CameraPan, which waits for World to set levelLoaded and then swings the camera in to the
 * selected character. After the pan, either all menus and tools are enabled at once, or a scripted
 * tutorial drives the jump character, unlocks the tools and brings the menus back later. With
 * runLevelStart off, the pan is skipped and only the character menu appears.
 */
using UnityEngine;
using System.Collections;

public class LevelStart : MonoBehaviour {
    public bool runLevelStart = true;
    public bool skipTutorialInEditor = true;

    /// <summary>
    /// Set by World.LoadWorld once level data is in; CameraPan holds the camera at a fixed overview
    /// until then.
    /// </summary>
    public bool levelLoaded;

    public Vector3 cameraOffsetInTutorial;
    public Vector3 cameraOffsetFromCharacter;
    public float cameraPanTime;

    public GameObject characterMenuHolder;
    public GameObject mainMenuHolder;
    public GameObject colorMenuHolder;
    /// <summary>
    /// Count of new levels started, stored in PlayerPrefs and read by World.LoadWorld to pick a
    /// starter level.
    /// </summary>
    public int newLevelsStarted = 0;

    private bool playTutorial;

    private ToolController toolController;
    private TouchController touchController;
    private CameraController cameraController;

    public Character selectedCharacter;
    /// <summary>
    /// Counts character switches made after the scripted part; the second switch brings the menus
    /// back.
    /// </summary>
    private int numberOfTimesChangedCharacter;
    private bool isPlayingTutorial;

    private Vector3 cameraPanEndRotation;

    private void Awake() {
        newLevelsStarted = PlayerPrefs.GetInt("newLevelsStarted", 0);

        int hasPlayedTutorial = PlayerPrefs.GetInt("hasPlayedTutorial", 0);
        // Only a new level, with no saved path, can start the tutorial or raise the counter;
        // opening a saved level changes neither.
        if (string.IsNullOrEmpty(GameState.Instance.levelToLoad)) {
            if (hasPlayedTutorial == 0) {
                playTutorial = true;
                // Marked as played before the tutorial runs, so it plays at most once.
                PlayerPrefs.SetInt("hasPlayedTutorial", 1);
            }
            newLevelsStarted++;
            // Wraps at 10000, so the counter goes from 9999 to 0.
            newLevelsStarted %= 10000;
            PlayerPrefs.SetInt("newLevelsStarted", newLevelsStarted);
            PlayerPrefs.Save();
        }

    }
		
	private void Start () {
        touchController = (TouchController)(FindObjectOfType(typeof(TouchController)));
        cameraController = Camera.main.transform.GetComponent<CameraController>();

        // With runLevelStart off, the menus keep their current state and only the character menu
        // is shown, with the current selectedCharacter.
        if (!runLevelStart) {
            StartCoroutine(DontDoLevelStart());
            return;
        }
        mainMenuHolder.SetActive(false);
        colorMenuHolder.SetActive(false);
        touchController.selectCharactersInWorld = false;
        toolController = (ToolController)(FindObjectOfType(typeof(ToolController)));

        if (playTutorial) {
            toolController.DeactivateTools();
            // The tutorial always uses the JumpMan in the scene and its own camera offset;
            // SetCameraOffset and SetSelectedCharacter ignore later calls while playTutorial is
            // set.
            selectedCharacter = (Character)(FindObjectOfType(typeof(JumpMan)));
            cameraOffsetFromCharacter = cameraOffsetInTutorial;
        }
        
		StartCoroutine(CameraPan());

	}

    public bool GetWillPlayTutorial() {
        return playTutorial;
    }

    public void SetCameraOffset(Vector3 offset) {
        if (!playTutorial) {
            cameraOffsetFromCharacter = offset;
            if (cameraController != null) {
                // The controller's starting distance follows the length of the new offset.
                cameraController.initialDistance = cameraOffsetFromCharacter.magnitude;
            }
        }
    }

    public void SetSelectedCharacter(Character character) {
        if (!playTutorial) {
            selectedCharacter = character;
        }
    }

    private IEnumerator DontDoLevelStart() {
        yield return new WaitForEndOfFrame();
        ActivateCharacterMenu();
        touchController.SelectCharacter(selectedCharacter.gameObject, true);
    }

    /// <summary>
    /// Subscribed only in tutorial mode; switches during the script are not counted, and on the
    /// second switch it unsubscribes and shows the menus two seconds later.
    /// </summary>
    private void HandleToolchangedActiveCharacter(Character character) {
        if (!isPlayingTutorial) {
            numberOfTimesChangedCharacter++;
            if (numberOfTimesChangedCharacter >= 2) {
                StartCoroutine(ActivateMenusLate());
                toolController.changedActiveCharacter -= HandleToolchangedActiveCharacter;
            }
        }
    }

	private IEnumerator CameraPan(){
        
        Transform cameraTransform = Camera.main.transform;
        // The camera controller is off for the whole pan so the pan sets position and rotation
        // alone, and it is turned back on when the pan ends.
        cameraController.enabled = false;
        // A fixed high overview, pitched to 310 degrees on x, is held until the world reports
        // loaded.
        cameraTransform.position = new Vector3(0, 20, 50f);
        
        Vector3 startRotation = cameraTransform.rotation.eulerAngles;
        startRotation.x = 310f;
        cameraTransform.rotation = Quaternion.Euler(startRotation);
        while (!levelLoaded) {
            yield return new WaitForEndOfFrame();
        }
        Vector3 flatOffset = cameraOffsetFromCharacter;
        flatOffset.y = 0;
        // Start point is 80 units from the character along the horizontal part of the final offset
        // and 20 up; e.g. offset (0, 5, -10) flattens to -z, so the camera starts 80 units along
        // -z and 20 above.
        Vector3 defaultPosition = selectedCharacter.transform.position + flatOffset.normalized * 80f + Vector3.up * 20;
        cameraTransform.position = defaultPosition;
        cameraTransform.LookAt(selectedCharacter.transform);

        // After LookAt the pitch is forced back to 310, so the pan starts from the same tilt
        // wherever the character stands.
        startRotation = cameraTransform.rotation.eulerAngles;
        startRotation.x = 310f;
        cameraTransform.rotation = Quaternion.Euler(startRotation);

        cameraController.initialDistance = cameraOffsetFromCharacter.magnitude;

        yield return new WaitForEndOfFrame();
        
        touchController.SelectCharacter(selectedCharacter.gameObject, false);

        selectedCharacter.willBecomeActive();

        float timeFactor = 0f;
        // Runs until timeFactor passes 1, about cameraPanTime seconds; the follow target is read
        // every frame, so a moving character is tracked.
        while (timeFactor <= 1f) {
            yield return new WaitForEndOfFrame();
            timeFactor += Time.deltaTime / cameraPanTime;
            // Ease-out curve 1 - (1 - t)^2: at timeFactor 0.5 the camera has covered 75% of the
            // way.
            float lerp = 1f - Mathf.Pow(1f - Mathf.Clamp01(timeFactor), 2);

            Vector3 followObjectPosition = cameraController.GetHeightOffsettedPosition(selectedCharacter.followObject().transform.position);
            cameraTransform.LookAt(followObjectPosition);
            Quaternion rotation = cameraTransform.rotation;
            // During the first half the rotation eases from the start pitch toward looking at the
            // target, reaching it at timeFactor 0.5; after that it looks straight at it.
            if (timeFactor < 0.5) {
                float rotLerp = 1f - Mathf.Pow(1f - Mathf.Clamp01(timeFactor * 2), 2);
                rotation = Quaternion.Lerp(Quaternion.Euler(startRotation), rotation, rotLerp);
            }
            cameraTransform.rotation = rotation;

            Vector3 newCameraPosition = followObjectPosition + cameraOffsetFromCharacter;
            cameraTransform.position = Vector3.Lerp(defaultPosition, newCameraPosition, lerp);
        }
        cameraController.enabled = true;
        OnCameraPanOver();
        
    }

    private void OnCameraPanOver() {
        if (!playTutorial) {
            ActivateCharacterMenu();
            ActivateMainMenu();
            ActivateColorMenu();
            ActivateTools();
            touchController.selectCharactersInWorld = true;
        }
        else {
            // Tutorial path: start counting character switches, run the script, and set the
            // StretchMan height to 2.
            toolController.changedActiveCharacter += HandleToolchangedActiveCharacter;
            StartCoroutine(JumpManTutorial());
            ((StretchMan)FindObjectOfType(typeof(StretchMan))).ForceUpdateHeight(2f);
        }
    }

    private IEnumerator JumpManTutorial() {
        isPlayingTutorial = true;
        // Limits the camera while the script runs; EndedTutorial restores pitch 7 to 80 and free
        // yaw.
        cameraController.clampYawAngle = true;
        cameraController.minPitch = 14f;
        cameraController.maxPitch = 34f;
        yield return new WaitForSeconds(0.5f);
        // Scripted presses and turns with waits adding up to 12.3 seconds before the tutorial ends
        // and the tools unlock.
        selectedCharacter.SecondButtonPressed(true);
        yield return new WaitForSeconds(1f);
        selectedCharacter.SecondButtonPressed(false);
        yield return new WaitForSeconds(1f);
        selectedCharacter.Turn(false);
        yield return new WaitForSeconds(0.5f);
        selectedCharacter.SecondButtonPressed(true);
        yield return new WaitForSeconds(0.3f);
        selectedCharacter.SecondButtonPressed(false);
        selectedCharacter.ButtonPressed(true);
        yield return new WaitForSeconds(1f);
        selectedCharacter.ButtonPressed(false);
        yield return new WaitForSeconds(0.5f);
        selectedCharacter.SecondButtonPressed(true);
        yield return new WaitForSeconds(0.5f);
        selectedCharacter.SecondButtonPressed(false);
        selectedCharacter.ButtonPressed(true);
        yield return new WaitForSeconds(2.5f);
        selectedCharacter.ButtonPressed(false);
        yield return new WaitForSeconds(0.5f);
        selectedCharacter.SecondButtonPressed(true);
        yield return new WaitForSeconds(2f);
        selectedCharacter.SecondButtonPressed(false);
        yield return new WaitForSeconds(1f);
        selectedCharacter.Turn(true);
        yield return new WaitForSeconds(1f);
        EndedTutorial();
        ActivateTools();

        StartCoroutine(CheckTimeOfUsageOnTools());
    }

    private void EndedTutorial() {
        isPlayingTutorial = false;
        cameraController.minPitch = 7f;
        cameraController.maxPitch = 80f;
        cameraController.clampYawAngle = false;
        touchController.selectCharactersInWorld = true;
    }

    private IEnumerator CheckTimeOfUsageOnTools() {
        // Shows the character menu once every tool has at least 3 seconds of use, checked every
        // half second, or after about 120 seconds.
        HUDModuleBase[] tools = toolController.GetTools();
        bool toolsUsed = false;
        float timeOut = 0;
        while (!toolsUsed) {
            toolsUsed = true;
            foreach (HUDModuleBase tool in tools) {
                if (tool.timeOfUsage < 3f) {
                    toolsUsed = false;
                    break;
                }
            }
            yield return new WaitForSeconds(0.5f);
            timeOut += 0.5f;
            if (timeOut > 120f) {
                break;
            }
        }
        ActivateCharacterMenu();
    }

    private IEnumerator ActivateMenusLate() {
        yield return new WaitForSeconds(2f);
        ActivateColorMenu();
        ActivateMainMenu();
        ActivateCharacterMenu();
    }

    private void ActivateCharacterMenu() {
        // Show runs only when the menu was hidden, so the several paths that activate it don't
        // show it twice.
        if (!characterMenuHolder.activeSelf) {
            characterMenuHolder.SetActive(true);
            characterMenuHolder.GetComponent<ShowCharacters>().Show();
        }
    }

    private void ActivateMainMenu() {
        mainMenuHolder.SetActive(true);
    }

    private void ActivateColorMenu() {
        colorMenuHolder.SetActive(true);
    }

    private void ActivateTools() {
        // Tools are switched on by handing them the selected character; BackButton.TryForceSave
        // also saves only once this is set.
        toolController.activeCharacter = selectedCharacter;
    }
}
