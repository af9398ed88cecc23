/*
 * Handles leaving the editing scene and autosaving. A click or the Escape key turns off input,
 * fades out, waits for the fade, then saves the voxel world and a screenshot thumbnail to a new
 * time-tagged file, deletes the previous save and loads the menu scene. TryForceSave writes the
 * same kind of file without leaving and points GameState at it. DisableTemporarily blocks clicks
 * and autosaves for 2.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class BackButton : MonoBehaviour {
    public CameraFade fade;
    public UICamera cameraMouse;
    public TouchController touchController;

    /// <summary>
    /// Set once on exit and never cleared here; Update stops reading Escape and BlockExplosion
    /// refuses to explode once it is true.
    /// </summary>
    public bool didClickBack = false;
    /// <summary>
    /// Seconds left before clicks and autosaves are accepted again, counted down each frame by
    /// WaitForEnable.
    /// </summary>
    private float disableTime;

    public MainSceneMenu2 menu;

    void  OnClick() {
        // Ignores repeat clicks, clicks inside the disable window, and clicks while the menu
        // reports it cannot take a photo.
        if (didClickBack || disableTime > 0f || !menu.canTakePhoto) {
            return;
        }
        menu.canTakePhoto = false;

        didClickBack = true;
        // Input is switched off before the fade, so touches no longer reach the world while the
        // save is pending.
        cameraMouse.enabled = false;
        touchController.enabled = false;
        fade.FadeOut(null, false);
        StartCoroutine(SaveLevel());
    }

    public void DisableTemporarily() {
        disableTime = TOOL_DISABLE_TIME;
        gameObject.GetComponent<BoxCollider>().enabled = false;

        // Stops every coroutine on this component, including a SaveLevel already waiting on the
        // fade; BlockExplosion checks didClickBack before calling this, so that path never cancels
        // an exit.
        StopAllCoroutines();
        StartCoroutine(WaitForEnable());
    }

    private IEnumerator WaitForEnable() {
        while (disableTime > 0f) {
            disableTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    private IEnumerator SaveLevel( ) {
        while (!fade.done) {
            yield return new WaitForEndOfFrame();
        }
        Save();
    }

    private void TryDeleteFile(string path) {
        System.IO.FileInfo file = new System.IO.FileInfo(path);
        if (file.Exists) {
            System.IO.File.Delete(path);
        }
    }

    /// <summary>
    /// With reportAndExit true the menu scene loads after saving; false is the autosave path, which
    /// instead points levelToLoad at the new file so the next save replaces it.
    /// </summary>
    private void Save(bool reportAndExit = true) {
        string orgPath = GameState.Instance.levelToLoad; //The current level we are editing AKA level to be overwitten

        string path = orgPath;
        // A new level has no path, so its id is the whole seconds since the Unix epoch, e.g. a
        // span of 1234567890 seconds gives "1234567890".
        if (string.IsNullOrEmpty(path)) {
            System.TimeSpan timestamp = System.DateTime.Now.ToLocalTime() - new System.DateTime(1970, 1, 1).ToLocalTime();
            path = ((int)timestamp.TotalSeconds).ToString();
        }
        else {
            //Get actual timestamp, since our current path may include date, thumb nail, version, etc
            int start = path.LastIndexOf("/") + 1;
            // Takes the 10 characters after the last slash, which relies on the file name starting
            // with the 10-digit id of an earlier save; e.g. ".../1234567890-...VERSION3.xml"
            // yields "1234567890".
            path = path.Substring(start, 10);
        }


        System.DateTime now = System.DateTime.Now;
        // The id stays the same across saves while the time tag changes, e.g. id 1234567890 saved
        // at 9:05:07 ends in "-9-5-7", with no zero padding.
        string timeTag = path + "-" + now.Year + "-" + now.Month + "-" + now.Day + "-" + now.Hour + "-" + now.Minute + "-" + now.Second;
        path = Application.persistentDataPath + "/" + timeTag + "VERSION3.xml";

        WorldSaveContainer container = new WorldSaveContainer();
        container.SaveWorld(World.Instance.chunks, path);

        string thumbNailPath = path + ".png";
        ScreenShotCamera shotCamera = GameObject.Find("ScreenShotCamera").GetComponent<ScreenShotCamera>();
        shotCamera.SaveScreenShot(thumbNailPath);

        //If we are overwriting a file, we remove the old one, unless a save within the same second gave the new one its name
        if (!string.IsNullOrEmpty(orgPath) && orgPath != path) {
            TryDeleteFile(orgPath);
            TryDeleteFile(orgPath + ".png");
        }

        if (reportAndExit) {
            ReportSavedWorldsAndExit();
        }
        else {
            GameState.Instance.levelToLoad = path;
        }
    }

    private void ReportSavedWorldsAndExit() {
        StartCoroutine(loadMenuScene());
    }

    private IEnumerator loadMenuScene() {
        yield return new WaitForSeconds(0.1f);
        Application.LoadLevel("MenuScene");
    }

    private void Update(){
        if (didClickBack) {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnClick();
        }
    }

    public void TryForceSave() {
        // Autosave is skipped inside the disable window, before the fade is done, within 10
        // seconds of the last autosave, and while no character is active.
        if (disableTime > 0f) {
            return;
        }
        if (fade.done && Time.timeSinceLevelLoad > lastForcedSaveTime + TIME_BETWEEN_FORCED_SAVE) {
            ToolController toolController = touchController.toolControllerHolder.GetComponent<ToolController>();
            if (toolController != null && toolController.activeCharacter != null) {
                lastForcedSaveTime = Time.timeSinceLevelLoad;
                Save(false);
            }
        }
    }

    const float TOOL_DISABLE_TIME = 2.5f;
    const float TIME_BETWEEN_FORCED_SAVE = 10;
    /// <summary>
    /// Level time of the last autosave; starting at zero means the first autosave can only happen
    /// once more than 10 seconds have passed since the level loaded.
    /// </summary>
    float lastForcedSaveTime = 0;
}
