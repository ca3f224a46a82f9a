/*
 * Drives the in-game HUD. Once enabled, it shows itself after a delay. It runs a 3-2-1-GO
 * countdown in two variants: a start one chained with MonoBehaviour.Invoke and a pause-resume one
 * chained with Invoker.InvokeDelayed. Mission, mission-completed, level-up and marker messages are
 * queued as delegates. Update runs at most one of them each time the _canShowMsg gate is open.
 * Each message closes the gate, shows a panel for 3 seconds, then hides it. NotShowingIngameMsgs
 * reopens the gate after the panel's out-animation time, so messages never overlap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

public class HUDController : MonoBehaviour {
	public Text _goText;
	public Text _goTextPause;
	public GameObject _levelMissions;
	public Text _levelLabel;
	public Text _missionLabel;
	public Image _division;
	public AudioClip _countSound;
	public AudioClip _goSound;

	//Start Marker
	public GameObject _missionMarkerPrefab;
	public GameObject _startMissionMarkerList;

	//progressive UI
	public GameObject _missionCompletedPanel;
	public Text _missionCompletedLabel;
	public GameObject _missionCompletedList;
	public GameObject _levelUpPanel;
	public GameObject _levelUpMissionMarkerList;
	public Text _oldLevelLabel;
	public Text _levelUpLevelLabel;
	public GameObject _deathMarkerMsg;
	public Text _deathMarkerMsgText;
	public GameObject _highScoreMarkerMsg;
	public Text _highScoreMarkerMsgText;


	
	private delegate void FunctionToCall();
	private bool _isIngameMsgShowing;
	/// <summary>
	/// Queues of pending messages. Update drains them in priority order: missions, then
	/// completions, then level-ups, then markers.
	/// </summary>
	private List<FunctionToCall> _missionMsgs;
	private List<FunctionToCall> _missionCompletedMsgs;
	private List<FunctionToCall> _levelUpMsgs;
	private List<FunctionToCall> _markerMsgs;
	
	/// <summary>
	/// Gate for Update: false while a message or countdown is on screen, true when the next queued
	/// message may start.
	/// </summary>
	private bool _canShowMsg;
	
	/// <summary>
	/// Mission names kept index-aligned with _missionCompletedMsgs. ShowMissionCompleted appends to
	/// both lists together.
	/// </summary>
	private List<string> _completedMissions;
	/// <summary>
	/// Name of the completed mission being shown. ShowMissionNow and SetTextLocalize1 also read it.
	/// Before any completion it is null, and "Mission" + null gives the key "Mission".
	/// </summary>
	private string missionCompleted;
	
	private FunctionToCall msgNow;

	[Header("Shark Mode")]
	public GameObject _nutritionPanel;

	[Header("Multiplayer")]
	public GameObject _enemyPopup;
	public Image _enemyPhoto;
	public Text _enemyNameText;
	public GameObject _enemyScore;
	public Text _enemyScoreText;
	private bool _enemyPopupDone;
	private bool _is4By3;

	#region Unity Methods
	void Awake()
	{
		// On a 4:3 screen the divider is scaled to 0.63 in x and the mission label uses font size
		// 40. Otherwise the values are 0.8 and 50.
		_is4By3 = AspectRatio.GetAspectRatio(Screen.width, Screen.height).Equals(AspectRatio.AspectRatioOptions.ASPECT4BY3);
		
		RectTransform divisionTransform = _division.gameObject.GetComponent<RectTransform>();
		if (divisionTransform) {
			divisionTransform.localScale = new Vector3(_is4By3 ? 0.63f : 0.8f, divisionTransform.localScale.y, divisionTransform.localScale.z);
		}
		
		_missionLabel.fontSize = (_is4By3) ? 40 : 50;
		
		_missionMsgs = new List<FunctionToCall>();
		_missionCompletedMsgs = new List<FunctionToCall>();
		_levelUpMsgs = new List<FunctionToCall>();
		_markerMsgs = new List<FunctionToCall>();
		_completedMissions = new List<string>();
	}
		// Update is called once per frame
	void Update () 
	{
		// Each inner loop returns on its first pass, so only the head of one queue runs per frame.
		// With [A, B] queued, A is removed and run, and B waits until the gate reopens.
		if (_canShowMsg) 
		{
			if (_missionMsgs.Count > 0) 
			{
				_canShowMsg = false;
				int count = _missionMsgs.Count;
				for (int i = 0; i < count; i++) 
				{
					msgNow = _missionMsgs[i];
					_missionMsgs.Remove(msgNow);
					msgNow();
					return;
				}
			} 
			else if (_missionCompletedMsgs.Count > 0)
			{
				_canShowMsg = false;
				int count = _missionCompletedMsgs.Count;
				for (int i = 0; i < count; i++) 
				{
					msgNow = _missionCompletedMsgs[i];
					// Index 0 here pairs the first queued delegate with the first queued mission
					// name, which relies on the two lists staying aligned.
					missionCompleted = _completedMissions[i];
					_completedMissions.Remove(missionCompleted);
					_missionCompletedMsgs.Remove(msgNow);
					msgNow();
					return;
				}
			}
			else if (_levelUpMsgs.Count > 0)
			{
				_canShowMsg = false;
				int count = _levelUpMsgs.Count;
				for (int i = 0; i < count; i++) 
				{
					msgNow = _levelUpMsgs[i];
					_levelUpMsgs.Remove(msgNow);
					msgNow();
					return;
				}
			}
			else if (_markerMsgs.Count > 0)
			{
				_canShowMsg = false;
				int count = _markerMsgs.Count;
				for (int i = 0; i < count; i++) 
				{
					msgNow = _markerMsgs[i];
					_markerMsgs.Remove(msgNow);
					msgNow();
					return;
				}
			}
		}
	}

	void OnEnable()
	{

		// The HUD appears 4 seconds after enabling, and only when the basic tutorial is finished
		// and the item-sequence tutorial has not started. The gate stays closed until a countdown
		// ends.
		if (TutorialManager.Instance.IsBasicTutorialFinished && !TutorialManager.Instance.IsItemSequenceTutorialStarted) {
			Invoke("ShowHUD", 4.0f);
		}
		_canShowMsg = false;
	}

	private void ShowHUD() {
		gameObject.GetComponent<ScreenTransitionAnimator>().EnableScreen();
		GameManager.Instance.CurrentSurfer.SetHighScoreDisplay();

		if (GameManager.Instance.CurrentSurfer.IsInSharkMode) {
			_nutritionPanel.SetActive(true);
		}

		

		if (GameManager.Instance.IsPerformingChallenge) {

			_enemyPhoto.sprite = GameManager.Instance.CurrentChallengeEnemy.PhotoSprite;
			_enemyNameText.text = GameManager.Instance.CurrentChallengeEnemy.Name;
			// A challenge creator has no enemy score yet, so the score is hidden. Otherwise the
			// enemy's score is shown with an "M" suffix.
			if (GameManager.Instance.IsChallengeCreator) {
				_enemyScore.SetActive(false);
			} else {
				_enemyScoreText.text = GameManager.Instance.CurrentChallengeEnemy.Score.ToString() + "M";
			}
			// The popup shows at most once, because _enemyPopupDone is set when it hides.
			if (!_enemyPopupDone) {
				Invoke ("ShowEnemyPopup", 1f);
			}
		}
	}

	private void ShowEnemyPopup() {
		_enemyPopup.SetActive (true);
		// ResetInGameMsgs cancels this pending hide if it closes the popup earlier.
		Invoke ("HideEnemyPopup", 5f);
	}

	private void HideEnemyPopup() {
		Debug.Log ("Hide Enemy!!!");
		_enemyPopup.GetComponent<ScreenTransitionAnimator> ().DisableScreen ();
		_enemyPopupDone = true;
	}

	public void HideHUD()
	{
		// Clearing the messages first closes any open panel and the gate before the HUD
		// transitions out.
		ResetInGameMsgs();
		gameObject.GetComponent<ScreenTransitionAnimator>().disableGameObject = false;
		gameObject.GetComponent<ScreenTransitionAnimator>().DisableScreen();
	}
	#endregion Unity Methods

	#region Go Countdown Methods
	/// <summary>
	/// Timeline after the call: "3" now, "2" at 1 s, "1" at 2 s, blank text and the thumbnail at 3
	/// s, "GO" at 3.5 s, hidden at 4.5 s. It runs only under the same tutorial conditions as
	/// OnEnable.
	/// </summary>
	public void EnableCountdown()
	{
		if (TutorialManager.Instance.IsBasicTutorialFinished && !TutorialManager.Instance.IsItemSequenceTutorialStarted) {
			// Marks a message as showing on the surfer's UI for the whole countdown.
			GameManager.Instance.CurrentSurfer._uiController.IsIngameMsgShowing = true;
			_goText.gameObject.SetActive(true);		
			_goText.text = "3";
			Invoke("Set2", 1.0f);
			if(_countSound != null)
				SoundManager.Instance.PlayOneShot(_countSound);
		}
	}

	/// <summary>
	/// Resume variant: "3", "2", "1" and "GO" at one-second steps. DisableGoPause then runs at 4 s
	/// and calls ShowHUD again.
	/// </summary>
	public void EnablePauseCountdown()
	{
		_goTextPause.gameObject.SetActive(true);
		_goTextPause.text = "3";
		Invoker.InvokeDelayed(Set2Pause, 1.0f);
		if(_countSound != null)
			SoundManager.Instance.PlayOneShot(_countSound);
	}

	public void Set2()
	{
		_goText.text = "2";
		Invoke("Set1", 1.0f);
		if(_countSound != null)
			SoundManager.Instance.PlayOneShot(_countSound);
	}

	public void Set2Pause()
	{
		_goTextPause.text = "2";
		Invoker.InvokeDelayed(Set1Pause, 1.0f);
		if(_countSound != null)
			SoundManager.Instance.PlayOneShot(_countSound);
	}

	public void Set1()
	{
		_goText.text = "1";
		Invoke("SetThumbPhase", 1.0f);
		if(_countSound != null)
			SoundManager.Instance.PlayOneShot(_countSound);
	}

	public void SetThumbPhase(){
		_goText.text = string.Empty;
		GameManager.Instance.CurrentSurfer._uiController.SetEveryplayThumb();
		Invoke("SetGo", 0.5f);
	}

	public void Set1Pause()
	{
		_goTextPause.text = "1";
		Invoker.InvokeDelayed(SetGoPause, 1.0f);
		if(_countSound != null)
			SoundManager.Instance.PlayOneShot(_countSound);
	}

	public void SetGo()
	{
		_goText.fontSize = 150;
		_goText.text = ScriptLocalization.Get("HUDCountingDownGO");
		Invoke("DisableGo", 1.0f);
		if(_goSound != null)
			SoundManager.Instance.PlayOneShot(_goSound);
	}

	public void SetGoPause()
	{
		_goTextPause.fontSize = 150;
		_goTextPause.text = ScriptLocalization.Get("HUDCountingDownGO");
		Invoker.InvokeDelayed(DisableGoPause, 1.0f);
		if(_goSound != null)
			SoundManager.Instance.PlayOneShot(_goSound);
	}

	public void DisableGo()
	{
		_goText.gameObject.SetActive(false);

		// For a continued run with no missions, or with the final tutorial unfinished, the surfer
		// UI's message flag is cleared here. No mission message will do it.
		if (GameManager.Instance.CurrentSurfer.HaveContinue) {
			if (GameManager.Instance.CurrentMissionGroup._missions.Count == 0 || !TutorialManager.Instance.IsFinalTutorialFinished) {
				NotShowingIngameMsgs();
			}
		}

		_canShowMsg = true;
	}

	public void DisableGoPause()
	{
		ShowHUD();
		_goTextPause.gameObject.SetActive(false);
		_canShowMsg = true;
	}
	#endregion Go Countdown Methods

	#region Mission Methods
	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount does not shrink while the index
	/// loop runs. The new markers are added beside the doomed ones. With 3 missions and 1
	/// completed, only the first new marker is filled.
	/// </summary>
	private void SpawnStartMissionMarkers()
	{
		if(_startMissionMarkerList.transform.childCount > 0)
		{

			for(int i = 0; i<_startMissionMarkerList.transform.childCount; i++)
			{
				Destroy(_startMissionMarkerList.transform.GetChild(i).gameObject);
			}
		}
		
		for(int i = 0; i < GameManager.Instance.CurrentMissionGroup._missions.Count; i++)
		{
			GameObject marker  = Instantiate(_missionMarkerPrefab);
			marker.transform.SetParent(_startMissionMarkerList.transform);
			marker.GetComponent<RectTransform>().localScale = Vector3.one;
			if(i < GameManager.Instance.LvlCompletedMissions)
				marker.GetComponent<Animator>().SetTrigger("LevelSlotFilled");	
		}
	}

	public void EnableMissions()
	{
		_missionMsgs.Add (new FunctionToCall(ShowMissionNow));
	}

	private void ShowMissionNow()
	{
		Debug.Log ("call mission msg");
		_levelLabel.text = ScriptLocalization.Get("HUDLevelUPText") + "  " + GameManager.Instance.GoSurfSave.PlayerLevel;
		// Uses the last completed mission's name, not a name passed in.
		_missionLabel.text = ScriptLocalization.Get ("Mission" + missionCompleted);
		_levelMissions.SetActive (true);
		SpawnStartMissionMarkers ();
		
		Invoke ("DisableMissions", 3.0f);
	}
	
	/// <summary>
	/// Writes both labels again 0.1 seconds later through SetTextLocalize1.
	/// </summary>
	public void setTextInvoke()
	{
		Invoke ("SetTextLocalize1", 0.1f);
	}
	public void SetTextLocalize1()
	{
		_missionLabel.text = ScriptLocalization.Get ("Mission" + missionCompleted);
		_levelLabel.text = ScriptLocalization.Get("HUDLevelUPText") + "  " + GameManager.Instance.GoSurfSave.PlayerLevel;
	}
	
	/// <summary>
	/// Uses the transition animator when the panel has one, and simply deactivates the panel
	/// otherwise. Both paths reopen the gate.
	/// </summary>
	public void DisableMissions()
	{
			Debug.Log ("remove mission msg");
			ScreenTransitionAnimator animator = _levelMissions.GetComponent<ScreenTransitionAnimator> ();
			if (animator != null) {
				animator.DisableScreen();
				NotShowingIngameMsgs();
			}
			else
			{
				_levelMissions.SetActive(false);
				NotShowingIngameMsgs();
			}
			_canShowMsg = true;
	}
	
	/// <summary>
	/// Reopens the queue and clears the surfer UI's message flag. The Hide methods invoke it by
	/// name after their out-animation time.
	/// </summary>
	private void NotShowingIngameMsgs()
	{
		_canShowMsg = true;
		GameManager.Instance.CurrentSurfer._uiController.IsIngameMsgShowing = false;
	}

	private void SpawnMissionMarkers()
	{
		if(_missionCompletedList.transform.childCount > 0)
		{
			
			for(int i = 0; i<_missionCompletedList.transform.childCount; i++)
			{
				Destroy(_missionCompletedList.transform.GetChild(i).gameObject);
			}
		}

		// With 3 missions and 1 completed: slot 0 is filled, slot 1 animates in with LevelSlotIn,
		// and slot 2 stays empty.
		for(int i = 0; i < GameManager.Instance.CurrentMissionGroup._missions.Count; i++)
		{
			GameObject marker  = Instantiate(_missionMarkerPrefab);
			marker.transform.SetParent(_missionCompletedList.transform);
			marker.GetComponent<RectTransform>().localScale = Vector3.one;
			if(i < GameManager.Instance.LvlCompletedMissions)
				marker.GetComponent<Animator>().SetTrigger("LevelSlotFilled");	
			else if(i == GameManager.Instance.LvlCompletedMissions)
				marker.GetComponent<Animator>().SetTrigger("LevelSlotIn");	
		}
	}

	public void ShowMissionCompleted(string mission)
	{
		_missionCompletedMsgs.Add (new FunctionToCall(MissionCompleteMsg));
		_completedMissions.Add (mission);
	}

	/// <summary>
	/// ResetInGameMsgs first hides any other open panel. After 3 seconds HideMissionCompleted
	/// starts the out-transition.
	/// </summary>
	private void MissionCompleteMsg()
	{
		ResetInGameMsgs();
		_isIngameMsgShowing = true;
		_missionCompletedPanel.SetActive(true);
		_missionCompletedLabel.text = ScriptLocalization.Get ("Mission" + missionCompleted);
		Invoke("HideMissionCompleted", 3.0f);
	}

	public void HideMissionCompleted()
	{
		_missionCompletedPanel.GetComponent<ScreenTransitionAnimator>().DisableScreen();
		// Waiting the panel's _outAnimTime before reopening the gate keeps the next message from
		// appearing over the fading panel.
		Invoke("NotShowingIngameMsgs", _missionCompletedPanel.GetComponent<ScreenTransitionAnimator>()._outAnimTime);
	}
	

	/// <summary>
	/// Uses the previous mission group's size. With 4 slots, three are filled and the fourth
	/// animates in.
	/// </summary>
	private void SpawnLevelUpMissionMarkers()
	{
		int lastAmount = GameManager.Instance.CurrentSurfer.LastMissionGroupMissionAmount;
		if(_levelUpMissionMarkerList.transform.childCount > 0)
		{

			for(int i = 0; i<_levelUpMissionMarkerList.transform.childCount; i++)
			{
				Destroy(_levelUpMissionMarkerList.transform.GetChild(i).gameObject);
			}
		}
		
		for(int i = 0; i < lastAmount; i++)
		{
			GameObject marker  = Instantiate(_missionMarkerPrefab);
			marker.transform.SetParent(_levelUpMissionMarkerList.transform);
			marker.GetComponent<RectTransform>().localScale = Vector3.one;
			if(i < lastAmount-1)
				marker.GetComponent<Animator>().SetTrigger("LevelSlotFilled");
			else if(i == lastAmount-1)
				marker.GetComponent<Animator>().SetTrigger("LevelSlotIn");
		}
		
	}

	/// <summary>
	/// The completion goes into the completed queue. Update drains that queue before the level-up
	/// queue, so the completion shows first.
	/// </summary>
	public void ShowLevelUp(string mission)
	{
		ShowMissionCompleted (mission);
		_levelUpMsgs.Add(new FunctionToCall(AnimationLevelUP));
	}

	private void AnimationLevelUP()
	{
		ResetInGameMsgs();
		_isIngameMsgShowing = true;
		_levelUpPanel.SetActive(true);
		SpawnLevelUpMissionMarkers();
		// The old label shows the saved PlayerLevel and the new label shows PlayerLevel + 1. Level
		// 4 shows 4 and then 5.
		_oldLevelLabel.text = ScriptLocalization.Get ("HUDLevelUPText") + " " + GameManager.Instance.GoSurfSave.PlayerLevel.ToString();
		_levelUpLevelLabel.text =ScriptLocalization.Get ("HUDLevelUPText") + " " + (GameManager.Instance.GoSurfSave.PlayerLevel+1).ToString();
		Invoke("HideLevelUp", 3.0f);
	}
	
	public void HideLevelUp()
	{
		_levelUpPanel.GetComponent<ScreenTransitionAnimator>().DisableScreen();
		Invoke("NotShowingIngameMsgs", _levelUpPanel.GetComponent<ScreenTransitionAnimator>()._outAnimTime);
	}
	#endregion Mission Methods

	#region HUG Muttable Method

	public void ShowDeathMarkerMsg()
	{
		_markerMsgs.Add (new FunctionToCall(DeathMsg));
	}

	public void ShowHighScoreMarkerMsg()
	{
		_markerMsgs.Add (new FunctionToCall(HighScoreMsg));
	}

	private void DeathMsg()
	{
		ResetInGameMsgs ();
		_isIngameMsgShowing = true;
		// Text is the localized prefix plus the last death distance with an "M" suffix.
		_deathMarkerMsgText.text = ScriptLocalization.Get ("HUDLastWipeout") + " " + GameManager.Instance.LastDeathPosition.ToString() + "M";
		_deathMarkerMsg.SetActive(true);
		Invoke("HideDeathMarkerMsg", 3.0f);
	}

	private void HideDeathMarkerMsg()
	{		
		_deathMarkerMsg.GetComponent<ScreenTransitionAnimator>().DisableScreen();
		Invoke("NotShowingIngameMsgs", _deathMarkerMsg.GetComponent<ScreenTransitionAnimator>()._outAnimTime);
	}

	private void HighScoreMsg()
	{
		ResetInGameMsgs();
		_isIngameMsgShowing = true;
		_highScoreMarkerMsgText.text = ScriptLocalization.Get ("HUDHighScoreOld") + " " + GameManager.Instance.CurrentSurfer.LongestRun.ToString() + "M";
		_highScoreMarkerMsg.SetActive(true);
		Invoke("HideHighScoreMarkerMsg", 3.0f);
	}
	
	private void HideHighScoreMarkerMsg()
	{		
		_highScoreMarkerMsg.GetComponent<ScreenTransitionAnimator>().DisableScreen();
		Invoke("NotShowingIngameMsgs", _highScoreMarkerMsg.GetComponent<ScreenTransitionAnimator>()._outAnimTime);
	}

	#endregion HUG Muttable Method

	#region Reset Methods
	/// <summary>
	/// GO text is hidden and the gate closed. Each active panel gets a "Reset" animator trigger and
	/// is deactivated, and inactive panels are left alone. Queued delegates stay queued.
	/// </summary>
	public void ResetInGameMsgs()
	{

		_goText.gameObject.SetActive(false);
		_canShowMsg = false;

		if (_enemyPopup.activeSelf) {
			CancelInvoke("HideEnemyPopup");
			_enemyPopup.SetActive(false);
		}

		if (_levelMissions.activeSelf)
		{
			_levelMissions.GetComponent<Animator>().SetTrigger("Reset");
			_levelMissions.SetActive(false);
		}
		
		if (_missionCompletedPanel.activeSelf)
		{
			_missionCompletedPanel.GetComponent<Animator>().SetTrigger("Reset");
			_missionCompletedPanel.SetActive(false);
		}
		
		if (_levelUpPanel.activeSelf)
		{
			_levelUpPanel.GetComponent<Animator>().SetTrigger("Reset");
			_levelUpPanel.SetActive(false);
		}
		
		if (_highScoreMarkerMsg.activeSelf)
		{
			_highScoreMarkerMsg.GetComponent<Animator>().SetTrigger("Reset");
			_highScoreMarkerMsg.SetActive(false);
		}

		if (_deathMarkerMsg.activeSelf)
		{
			_deathMarkerMsg.GetComponent<Animator>().SetTrigger("Reset");
			_deathMarkerMsg.SetActive(false);
		}
	}
	#endregion Reset Methods
}
