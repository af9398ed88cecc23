/*
 * Runs the menu scene. Start counts launches for event tracking, registers three toggle settings,
 * applies the sound setting, and sets up a camera tween from a saved start pose to the
 * level-select pose. PlayButtonClicked plays the tween forward or back and fades out the matching
 * UI. When the tween ends, DidFinishTween makes the start pose the tween origin again and shows
 * the level grid or the play button. Escape quits only while canExitApp is set, which is while the
 * start view is idle.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class MenuSceneMenu : MonoBehaviour
{
	Transform cameraStartTransform;
	public Transform cameraLevelSelectTransform;
	public GameObject backButton;
	public GameObject playButton;
	public GameObject levelGrid;
	public TweenTransform tweenTransform;
	
	bool zoomedIn = false;

	bool canExitApp = false;

	void Start() {
		initTelvelixNews();

		TBGrowTool.AppName = "TelvelixBuilders";
		TBGrowTool.Token = "YOUR_TRACKING_TOKEN";
		TBGrowTool.DistinctID = SystemInfo.deviceUniqueIdentifier;
		
		// The count is read, incremented and saved before it is tracked, so the first launch
		// reports 1.
		int launchCount = PlayerPrefs.GetInt("launchCount");
		PlayerPrefs.SetInt("launchCount", ++launchCount);
        TBGrowTool.TrackEvent("App Started", new Dictionary<string, object>() {
			{"count", launchCount}
		});

		AndroidSettings.RegisterSetting(new AndroidSettings.ToggleSetting("sound_enabled", true));
		AndroidSettings.RegisterSetting(new AndroidSettings.ToggleSetting("for_parents_enabled", true));
		AndroidSettings.RegisterSetting(new AndroidSettings.ToggleSetting("save_snapshots_enabled", true));

		AudioListener.volume = (PlayerPrefs.GetInt("sound_enabled", 1) == 1) ? 1 : 0;
		NGUITools.soundVolume = AudioListener.volume;

		// A separate object keeps the camera's starting pose, because the camera's own transform
		// moves during the tween.
		GameObject cameraStartPos = new GameObject();
		cameraStartPos.transform.position = Camera.main.transform.position;
		cameraStartPos.transform.rotation = Camera.main.transform.rotation;
		cameraStartPos.name = "Camera Start Position";
		cameraStartTransform = cameraStartPos.transform;

		tweenTransform = Camera.main.gameObject.GetComponent<TweenTransform>();
		tweenTransform.from = cameraStartTransform;
		tweenTransform.to = cameraLevelSelectTransform;
		tweenTransform.eventReceiver = gameObject;
		tweenTransform.callWhenFinished = "DidFinishTween";

		// On a return to the menu, the camera is placed at level select and the tween runs from
		// that pose to the same pose. The zoom-in therefore shows no movement, and DidFinishTween
		// then resets the origin.
		if(GameState.Instance.didShowMenu) {
			Camera.main.transform.position = cameraLevelSelectTransform.position;
			Camera.main.transform.rotation = cameraLevelSelectTransform.rotation;
			tweenTransform.from = cameraLevelSelectTransform;

			PlayButtonClicked(false);
			playButton.SetActive(false);
		} else {
			canExitApp = true;
			ShowTelvelixNews();
		}
	}
	
	public void PlayButtonClicked() {
		PlayButtonClicked(true);
	}

	void PlayButtonClicked(bool hideNews) {
		canExitApp = false;

		tweenTransform.Play(!zoomedIn);

		if(zoomedIn) {
			levelGrid.GetComponent<FadeWidget>().FadeOut();
		} else {
			playButton.GetComponent<FadeWidget>().FadeOut();
			SettingsButton.sharedInstance.FadeOut(0.3f);

			AppRater.ShowAfterDelay(1f, 1, 3);

		}
		
		zoomedIn = !zoomedIn;
	}

	void DidFinishTween() {
		if(tweenTransform.from != cameraStartTransform) {
			tweenTransform.from = cameraStartTransform;
		}
		RestoreUI();
	}

	void RestoreUI() {
		if(zoomedIn) {
			levelGrid.SetActive(true);
		} else {
			canExitApp = true;
			playButton.SetActive(true);
			SettingsButton.sharedInstance.FadeIn(0.3f);
		}
	}

	public void DidSelectBox(Vector3 position) {
		playButton.SetActive(false);
	}
	
	// News

	private void initTelvelixNews() {
	}

	void ShowTelvelixNews() {
	}

	public void ShowForParents() {
		AndroidBrowser.OpenURL("http://kids-apps.example/for-parents-builders-android/?in_app=true");
	}

	void Update() {
		if(canExitApp && Input.GetKeyDown(KeyCode.Escape)) {
			Debug.Log("Exit!");
			Application.Quit();
		}
	}

	void OnApplicationPause(bool paused) {
		if(!paused) {
			// Reads the setting again on resume, so a change made while the app was paused takes
			// effect.
			AudioListener.volume = (PlayerPrefs.GetInt("sound_enabled", 1) == 1) ? 1 : 0;
			NGUITools.soundVolume = AudioListener.volume;
		}
	}}
