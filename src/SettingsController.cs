/*
 * Mirrors saved player preferences onto a set of settings toggles and writes changes back through
 * GameManager's save object. Awake caches each toggle's SettingsToggleButtonController, and Start
 * then reads the save to set both the Toggle state and its visual, so Start depends on Awake
 * having run. OnEnable runs each time the panel is shown. It syncs the game-services toggle to the
 * Social API's authentication status, hides the back and restart buttons during a challenge, and
 * returns the tabs to the default unless this is the pause variant. Update refreshes the level
 * label and mission list every frame, and the Toggle handlers respond to UI events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
using System.Collections.Generic;

public class SettingsController : MonoBehaviour
{
	/// <summary>
	/// When true, OnEnable leaves the currently selected tab alone instead of forcing the default
	/// tab on.
	/// </summary>
	public bool _isPauseSettings;
	public Toggle _defaultTab;
	/// <summary>
	/// OnEnable switches these tabs off before turning the default tab on, so only one tab ends up
	/// selected.
	/// </summary>
	public List<Toggle> _nonDefaultTabs;	

	public Toggle _bgmButton;
	public Toggle _sfxButton;
	public Toggle _notificationButton;
	public Toggle _gamecenterButton;
	public Toggle _replayButton;	
	public Toggle _invertedControlButton;	

	public AudioClip _clickSound;

	public Button _restorePurchasesButton;

	public Button BackButtom;
	public Button RestartButton;

	[Header("Missions Stuff")]
	public Text _levelLabel;
	/// <summary>
	/// These lists run in parallel: index i of _missionLabel pairs with index i of
	/// _missionLabelMarker and with mission i of the current group.
	/// </summary>
	public List<Text> _missionLabel;
	public List<GameObject> _missionLabelMarker;
	public GameObject _missionMarkerList;
	public GameObject _missionMarkerPrefab;
	public GameObject _divisionLine;

	/// <summary>
	/// These are cached in Awake from the toggles above and used by Start and OnEnable, so each
	/// toggle must carry this component.
	/// </summary>
	SettingsToggleButtonController _bgmButtonController;
	SettingsToggleButtonController _sfxButtonController;
	SettingsToggleButtonController _notificationButtonController;
	SettingsToggleButtonController _gamecenterButtonController;
	SettingsToggleButtonController _replayButtonController;	
	SettingsToggleButtonController _invertedControlButtonController;	

	/// <summary>
	/// Start looks this up by the scene object name "Surfer". ToggleReplay and
	/// ToggleInvertedControl use it, so they need Start to have run first.
	/// </summary>
	SurferController _surfer;

	private void Awake() {
		Debug.Log (gameObject);
		_bgmButtonController = _bgmButton.GetComponent<SettingsToggleButtonController>();
		_sfxButtonController = _sfxButton.GetComponent<SettingsToggleButtonController>();
		_notificationButtonController = _notificationButton.GetComponent<SettingsToggleButtonController>();
		_gamecenterButtonController = _gamecenterButton.GetComponent<SettingsToggleButtonController>();
		_replayButtonController = _replayButton.GetComponent<SettingsToggleButtonController>();
		_invertedControlButtonController = _invertedControlButton.GetComponent<SettingsToggleButtonController>();
	}

	// Use this for initialization
	void Start () {
		// An active object named "Surfer" with a SurferController must exist in the scene when
		// Start runs.
		_surfer = GameObject.Find("Surfer").GetComponent<SurferController>();

		// For each setting, isOn is set first and then the visual is updated with ToggleButton,
		// because the visual controller changes only through that call.
		_bgmButton.isOn = GameManager.Instance.GoSurfSave.IsBgmOn;
		_bgmButtonController.ToggleButton(_bgmButton.isOn);

		_sfxButton.isOn = GameManager.Instance.GoSurfSave.IsSfxOn;
		_sfxButtonController.ToggleButton(_sfxButton.isOn);

		_gamecenterButton.isOn = GameManager.Instance.GoSurfSave.IsGameservicesOn;
		_gamecenterButtonController.ToggleButton(_gamecenterButton.isOn);

		_notificationButton.isOn = GameManager.Instance.GoSurfSave.IsNotificationsOn;
		_notificationButtonController.ToggleButton(_notificationButton.isOn);
		// Notifications are the only setting passed on to GameManager here. BGM and SFX are
		// restored as visuals only.
		GameManager.Instance.SetNotifications(_notificationButton.isOn);
		

		_replayButton.isOn = GameManager.Instance.GoSurfSave.IsReplayOn;
		_replayButtonController.ToggleButton(_replayButton.isOn);

		_invertedControlButton.isOn = GameManager.Instance.GoSurfSave.IsControlInverted;
		_invertedControlButtonController.ToggleButton(_invertedControlButton.isOn);
	}

	void OnEnable()
	{
		// The authentication status overrides the saved flag every time the panel opens, and both
		// branches save the result immediately.
		if (Social.localUser.authenticated)
		{
			Debug.Log("==iOS GC authenticate OK");
			_gamecenterButtonController.ToggleButton(true);
			_gamecenterButton.isOn = true;
			// Once authenticated, the toggle is locked on. ToggleGameServices acts only when
			// turning on without authentication.
			_gamecenterButton.interactable = false;

			GameManager.Instance.GoSurfSave.IsGameservicesOn = true;
			GameManager.Instance.SaveGame();
		}
		else
		{
			Debug.Log("==iOS GC authenticate Failed");
			_gamecenterButtonController.ToggleButton(false);
			_gamecenterButton.isOn = false;

			GameManager.Instance.GoSurfSave.IsGameservicesOn = false;
			GameManager.Instance.SaveGame();
		}

		_divisionLine.SetActive(true);
		// During a challenge the back and restart buttons are hidden. The null checks allow panels
		// that lack one or both of these buttons.
		if(GameManager.Instance.IsPerformingChallenge)
		{
			if(BackButtom)
			BackButtom.gameObject.SetActive(false);
			if(RestartButton)
			RestartButton.gameObject.SetActive(false);
		}
		else
		{
			if(BackButtom)
			BackButtom.gameObject.SetActive(true);
			if(RestartButton)
			RestartButton.gameObject.SetActive(true);
		}

		// Example: opening the non-pause settings with the second tab still selected turns every
		// non-default tab off and then turns the default tab on.
		if (!_isPauseSettings && !_defaultTab.isOn)
		{
			foreach (Toggle toggle in _nonDefaultTabs)
			{
				toggle.isOn = false;
			}

			_defaultTab.isOn = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Level
		if(_levelLabel != null && _levelLabel.text != ScriptLocalization.Get("HUDLevelUPText") + " " + GameManager.Instance.GoSurfSave.PlayerLevel)
		{
			// The label is rewritten only when it differs from the localized "HUDLevelUPText" plus
			// a space and the level. For example, level 7 gives that text followed by " 7".
			_levelLabel.text = ScriptLocalization.Get("HUDLevelUPText") + " " + GameManager.Instance.GoSurfSave.PlayerLevel;
		}

		// Missions
		if(GameManager.Instance != null)
		{
			// Every frame, all labels and markers are hidden, and then the first
			// mgroup._missions.Count of them are shown again with their localized names.
			MissionGroup mgroup = GameManager.Instance.CurrentSurfer.mgroup;
	        
	        for (int i = 0; i < _missionLabel.Count; i++) {
	            _missionLabel[i].gameObject.SetActive(false);
	            _missionLabelMarker[i].SetActive(false);
	        }
	        for (int i = 0; i < mgroup._missions.Count; i++) {
	            _missionLabel[i].gameObject.SetActive(true);
	            // The localization key is "Mission" followed by the mission's name.
	            _missionLabel[i].text = ScriptLocalization.Get("Mission" + mgroup._missions[i].name);
	            // Marker i is shown when the saved status at index i is true, so statuses are
	            // matched to missions by position.
	            if(GameManager.Instance.GoSurfSave.CurrentMissionsStatuses[i])
	            {
	            	_missionLabelMarker[i].SetActive(true);
	            }
	        }
	    }
	}

	private void SpawnMissionMarkers()
	{
		// Existing markers are removed first so that the marker count matches the current mission
		// group. Destroy takes effect at the end of the frame, so childCount does not shrink while
		// this loop runs.
		if(_missionMarkerList.transform.childCount > 0)
		{
			for(int i = 0; i < _missionMarkerList.transform.childCount; i++)
			{
				Destroy(_missionMarkerList.transform.GetChild(i).gameObject);
			}
		}

		for(int i = 0; i < GameManager.Instance.CurrentMissionGroup._missions.Count; i++)
		{
			GameObject marker = Instantiate(_missionMarkerPrefab);
			marker.transform.SetParent(_missionMarkerList.transform);
			// SetParent keeps world scale by default, so the local scale is forced back to one.
			marker.GetComponent<RectTransform>().localScale = Vector3.one;

			// Example: with three missions and LvlCompletedMissions of 2, markers 0 and 1 get the
			// "LevelSlotFilled" trigger and marker 2 stays empty.
			if(i < GameManager.Instance.LvlCompletedMissions)
			{
				marker.GetComponent<Animator>().SetTrigger("LevelSlotFilled");
			}
		}
	}

	/// <summary>
	/// Updates the visual, tells GameManager, plays the click sound, and then persists the choice.
	/// </summary>
	public void ToggleNotifications(bool active)
	{
		_notificationButtonController.ToggleButton(active);
		GameManager.Instance.SetNotifications(active);

		SoundManager.Instance.PlayOneShot(_clickSound);

		GameManager.Instance.GoSurfSave.IsNotificationsOn = active;
		GameManager.Instance.SaveGame();
	}

	/// <summary>
	/// BGM and SFX changes go to SoundManager, and this method does not write GoSurfSave.
	/// </summary>
	public void ToggleBGM(bool active)
	{
		_bgmButtonController.ToggleButton(active);
		SoundManager.Instance.SetBGMActive(active);

		SoundManager.Instance.PlayOneShot(_clickSound);
	}

	public void ToggleSFX(bool active)
	{
		_sfxButtonController.ToggleButton(active);
		SoundManager.Instance.SetSFXActive(active);

		SoundManager.Instance.PlayOneShot(_clickSound);
	}

	public void ToggleReplay(bool active)
	{
		// Setting isOn again keeps the Toggle in step with the visual and with the surfer UI's
		// replay button when this is called from code.
		_replayButton.isOn = active;
		_replayButtonController.ToggleButton(active);
		_surfer._uiController.ToggleReplayButton(active);

		GameManager.Instance.GoSurfSave.IsReplayOn = active;

		GameManager.Instance.SaveGame();
	}

	public void ToggleInvertedControl(bool active)
	{
		_invertedControlButton.isOn = active;
		_invertedControlButtonController.ToggleButton(active);
		// SetGravity receives the inverted-control flag directly.
		_surfer.SetGravity(active);

		GameManager.Instance.GoSurfSave.IsControlInverted = active;

		GameManager.Instance.SaveGame();
	}

	public void RestorePurchases()
	{
	}

	/// <summary>
	/// Only turning on while unauthenticated does anything. In the Authenticate callback, success
	/// or failure sets the toggle, the visual and the saved flag, and then saves. Turning off, or
	/// turning on while already authenticated, leaves the state as it is.
	/// </summary>
	public void ToggleGameServices(bool active)
	{
		if(active && !Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((success) => {
		        if(success)
		        {
		            Debug.Log("==iOS GC authenticate OK");
		            _gamecenterButtonController.ToggleButton(active);
		            _gamecenterButton.isOn = true;

		            GameManager.Instance.GoSurfSave.IsGameservicesOn = true;
					GameManager.Instance.SaveGame();
		        }
		        else
		        {
		            Debug.Log("==iOS GC authenticate Failed");
		            _gamecenterButtonController.ToggleButton(false);
		            _gamecenterButton.isOn = false;
		            GameManager.Instance.GoSurfSave.IsGameservicesOn = false;
					GameManager.Instance.SaveGame();
		        }

		    });
		}
	}

	/// <summary>
	/// Each reset method clears tutorial progress through TutorialManager and then restarts the
	/// current surfer's game.
	/// </summary>
	public void ResetTutorial()
	{
		TutorialManager.Instance.Reset();
		GameManager.Instance.CurrentSurfer.RestartGame();
	}

	public void ResetBasicTutorial()
	{
		TutorialManager.Instance.ResetBasicTutorial();
		GameManager.Instance.CurrentSurfer.RestartGame();
	}

	public void ResetItemSequenceTutorial()
	{
		TutorialManager.Instance.ResetItemSequenceTutorial();
		GameManager.Instance.CurrentSurfer.RestartGame();
	}
}
