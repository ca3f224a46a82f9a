/*
 * Drives the gameplay interface around the SurferController found at start: menus, loading
 * transitions, the gem slots and countdown timers of bonus maneuvers, death, unlock, rate and
 * challenge screens, pause and replay thumbnails. A maneuver runs in stages: InitManeuvers picks a
 * slot group and lights its first slot, AddGem lights later slots until the group is full,
 * ActivateTimer hides the gems and, through GrowFill and a Start*Count coroutine, raises a timer
 * flag, and Update then drains that timer and ends the effect. The shared _bonusNow value decides
 * which group every later stage acts on, so InitManeuvers must run first, while the magnetic timer
 * has its own ActivateMagneticTimer path. Reset and ResetScreen empty all groups and timers, and
 * end-of-run methods choose between tutorial, unlock, death and restart screens, sending restarts
 * through an interstitial ad and the loading panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
	public HUDController _hudController;
	public GameObject _deathScreen;
	public GameObject _highScoreDeathScreen;
	public GameObject _deathObstacleScreen;
	public GameObject _deathTooLowScreen;
	public AudioClip _uiClickSound;
	public AudioClip _highScoreSound;
	public AudioClip _collectCompletedSound;
	public GameObject _loadingPanel;
	public GameObject _mainMenuPanel;
	/// <summary>
	/// Both headers apply to _greenBallsPanel, the first field that follows them.
	/// </summary>
	[Header("Maneuvers")]
	[Header("Pipe")]
	public GameObject _greenBallsPanel;
	/// <summary>
	/// Slot objects of the pipe group; each entry's parent carries the Animator that receives the
	/// slot triggers, and AddGem indexes entries 0 to 3, so the list needs at least four.
	/// </summary>
	public List<GameObject> _greenBallsList;
	/// <summary>
	/// Root of the pipe countdown; shown with an AnimateGrow trigger by GrowFill and hidden with a
	/// Reset trigger by ResetGreenSlots.
	/// </summary>
	public GameObject _pipeTimerRoot;
	/// <summary>
	/// Radial fill that Update drives from _pipeTimerValue, going from 1 (full) down to 0.
	/// </summary>
	public Image _pipeTimerFill;
	/// <summary>
	/// Text shown for _delayAnimationManeuversOUT seconds when the fourth pipe gem completes the
	/// group.
	/// </summary>
	public Animator _greenballsTextAnimator;
	/// <summary>
	/// Text shown when the pipe timer actually starts counting.
	/// </summary>
	public Animator _greenballsActivatedTextAnimator;
	[Header("Aero")]
	public GameObject _purpleSquaresPanel;
	/// <summary>
	/// Slot objects of the 360 group; AddGem indexes entries 0 to 2, so at least three are needed.
	/// </summary>
	public List<GameObject> _purpleSquaresList;
	public GameObject _invincibleTimerRoot;
	public Image _invincibleTimerFill;
	public Animator _jumpTextAnimator;
	public Animator _jumpActivatedTextAnimator;
	[Header("Cutback")]
	public GameObject _cutbackPanel;
	/// <summary>
	/// Slot objects of the cutback group; AddGem indexes entries 0 to 4, so at least five are
	/// needed.
	/// </summary>
	public List<GameObject> _cutbackList;
	public GameObject _cutbackTimerRoot;
	public Image _cutbackTimerFill;
	public Animator _cutbackTextAnimator;
	public Animator _cutbackActivatedTextAnimator;
	[Header("Backflip")]
	public GameObject _backflipPanel;
	/// <summary>
	/// Slot objects of the backflip group; AddGem indexes entries 0 to 2.
	/// </summary>
	public List<GameObject> _backflipList;
	public GameObject _backflipTimerRoot;
	public Image _backflipTimerFill;
	public Animator _backflipTextAnimator;
	public Animator _backflipActivatedTextAnimator;
	[Header ("Superman")]
	public GameObject _supermanPanel;
	/// <summary>
	/// Slot objects of the superman group; AddGem indexes entries 0 to 2.
	/// </summary>
	public List<GameObject> _supermanList;
	public GameObject _supermanTimerRoot;
	public Image _supermanTimerFill;
	public Animator _supermanTextAnimator;
	public Animator _supermanActivatedTextAnimator;
	[Header ("Magnetic")]
	public GameObject _magneticPanel;
	public GameObject _magneticTimerRoot;
	public Image _magneticTimerFill;

	[Header ("HUD")]
	public Text _currentScoreTextField;
	public Text _currentScorePauseTextField;
	public Text _highScoreTextField;
	public Text _highScorePauseTextField;
	public Text _currencyTextField;
	[Header("Main Menu")]
	public List<GameObject> _headsList;
	public Text _levelUpLevelLabel;
	[Header("Unlock Stuff")]
	public GameObject _characterUnlockedMsg;
	/// <summary>
	/// Cards searched by _enableLevel against the player level to pick which portrait and name the
	/// character-unlock death screen shows.
	/// </summary>
	public List<SurferCardController> _surferCardList;
	public GameObject _characterUnlockDeathScreen;
	public GameObject _robImage;
	public GameObject _robName;
	public GameObject _jjImage;
	public GameObject _jjName;
	public GameObject _buttonsImage;
	public GameObject _buttonsName;
	public GameObject _samoaImage;
	public GameObject _samoaName;
	public GameObject _kateImage;
	public GameObject _kateName;
	[Header("Gift Stuff")]
	public GameObject _giftScreen;

	[Header("Rate Screen")]
	public GameObject _rateScreen;

	[Header("Unlock Screens")]
	public ScreenUnlockManager _screenUnlockManager;
	/// <summary>
	/// Set on each death screen when the unlock manager has a screen and the surfer should level
	/// up; read and cleared by RestartGame and RestartGameToMainMenu.
	/// </summary>
	private bool _shouldShowAnyUnlockScreen;

	[Header("Everyplay")]
	public Image _deathEveryplayThumb;
	public Image _highscoreEveryplayThumb;

	public GameObject _everyplayDeathButton;
	public GameObject _everyplayHighscoreButton;

	[Header("Shark Mode")]
	public GameObject _sharkModePopup;
	public CanvasGroup _damageScreenCanvasGroup;

	[Header("Rescue")]
	public RescuePOPController _rescuePopup;

	[Header("SaveReset")]
	public GameObject _resetSave1;
	public GameObject _resetSave2;
	/// <summary>
	/// Counts clicks on either reset-save button; the third click wipes the save. Start sets it
	/// back to zero.
	/// </summary>
	int countToResetSave = 0;

	[Header("Challenge")]
	public GameObject _multiplayerPanel;
	public GameObject _challengeSendDeathScreen;
	public GameObject _challengeVictoryDeathScreen;
	public GameObject _challengeDefeatDeathScreen;
	public GameObject _challengeDrawDeathScreen;

	[Header("ErrorPopup")]
	public GameObject _errorPopup;

	//private variables
	private SurferController _surfer;

	/// <summary>
	/// Group chosen by the last InitManeuvers call; AddGem, ShineGems, HideAllGems, GrowFill and
	/// ResetInGameMsgs all switch on it.
	/// </summary>
	private BonusController.BonusType _bonusNow;
	/// <summary>
	/// Slots lit in the 360 group; set to 1 by InitManeuvers and raised by AddGem, back to 0 on
	/// reset.
	/// </summary>
	private int _activePurpleSquares;

	/// <summary>
	/// Each flag makes Update drain the matching timer; only the Start*Count coroutines set them
	/// and only Update clears them, when the value reaches 0.
	/// </summary>
	private bool _isInvincibleTimerActive = false;
	private bool _isPipeTimerActive = false;
	private bool _isCutbackTimerActive = false;
	private bool _isBackflipTimerActive = false;
	private bool _isSupermanTimerActive = false;
	private bool _isMagneticTimerActive = false;

	/// <summary>
	/// Timer fractions, 1 for full and 0 for empty; each is put back to 1 when its timer expires.
	/// </summary>
	private float _invincibleTimerValue = 1;
	private float _pipeTimerValue = 1;
	private float _cutbackTimerValue = 1;
	private float _backflipTimerValue = 1;
	private float _supermanTimerValue = 1;
	private float _magneticTimerValue = 1;

	private bool _isPaused = false;

	private bool _shouldShowCharacterUnlock = false;
	private bool _isHighScoreScreen = false;

	private bool _isIngameMsgShowing = false;

	[Header("Animation Timers")]
	public float _delayAnimationManeuversOUT = 2.417f;
	public float _delayAnimationLLevelUP = 1f;
	/// <summary>
	/// Per-gem stagger for the jump animation in StartJumpGems; gem i waits i times this value.
	/// </summary>
	public float _delayAnimationLGemsActived = 0.08f;
	/// <summary>
	/// Per-gem stagger for the hide animation in HideGems.
	/// </summary>
	public float _delayAnimationLGemsHide = 0.05f;
	public float _delaySetFalseGems = 0.05f;
	/// <summary>
	/// Pause between the timer grow animation and the moment its flag is raised.
	/// </summary>
	public float _delayStartTimersManeuvers = 0.167f;

	/// <summary>
	/// Slots lit per group; each is compared with its group size (4, 5, 3, 3) in AddGem.
	/// </summary>
	private int _activeGreenBalls;
	private int _activeCutback;
	private int _activeBackflip;
	private int _activeSuperman;

	/// <summary>
	/// Screen-sized target texture that Everyplay writes thumbnails into; ThumbnailTextureReady
	/// accepts only callbacks for this exact texture.
	/// </summary>
	private Texture2D _everyplayThumbTexture;

	/// <summary>
	/// Whether the next restart should first show the unlock-manager screen; consumed by
	/// RestartGame and RestartGameToMainMenu.
	/// </summary>
	public bool ShouldShowAnyUnlockScreen {
		get {
			return _shouldShowAnyUnlockScreen;
		}
		set {
			_shouldShowAnyUnlockScreen = value;
		}
	}

	/// <summary>
	/// Whether the next restart should first show the character-unlock death screen; takes priority
	/// over the unlock-manager screen.
	/// </summary>
	public bool ShouldShowCharacterUnlock {
		get {
			return _shouldShowCharacterUnlock;
		}
		set {
			_shouldShowCharacterUnlock = value;
		}
	}

	/// <summary>
	/// True while a maneuver text or the character-unlock message is on screen; ResetInGameMsgs
	/// uses it to know there is something to clear.
	/// </summary>
	public bool IsIngameMsgShowing {
		get {
			return _isIngameMsgShowing;
		}
		set {
			_isIngameMsgShowing = value;
		}
	}

	//when this object is created
	void Start ()
	{
		//cache surfer game object
		_surfer = GameObject.Find ("Surfer").GetComponent<SurferController> ();

		// The loading panel starts its out transition 0.3 seconds after start.
		Invoke ("DisableLoadingPanel", 0.3f);

		// On first run the main menu opens once the loading panel has fully gone (0.3 seconds plus
		// its out time); if the basic tutorial isn't finished, play starts at once without the
		// menu.
		if (GameManager.Instance.IsFirstRun) {
			//load tutorials
			if (TutorialManager.Instance.IsBasicTutorialFinished) {
				Invoke ("EnableMainMenu", 0.3f + _loadingPanel.GetComponent<ScreenTransitionAnimator> ()._outAnimTime);
			} else {
				_surfer.OnPressStart();
			}
		} 

		// Clears any reset-save clicks counted before this object was started.
		countToResetSave = 0;

		// Thumbnails are captured at full screen size and cropped later to a square in
		// ThumbnailTextureReady; clamping stops edge pixels from wrapping.
		_everyplayThumbTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
		_everyplayThumbTexture.wrapMode = TextureWrapMode.Clamp;
		Everyplay.SetThumbnailTargetTexture(_everyplayThumbTexture);
		// Subscribed here and removed in OnDestroy, so the handler never outlives this object.
		Everyplay.ThumbnailTextureReady += ThumbnailTextureReady;

		// Replay buttons are hidden when the device can't record or the player has turned replays
		// off.
		if (!Everyplay.IsRecordingSupported() || !GameManager.Instance.GoSurfSave.IsReplayOn) {
			ToggleReplayButton(false);
		}

		// Empties every gem group and timer and shows the current surfer's head before play.
		Reset ();

		// Both reset-save buttons feed the same counter, so three clicks spread over the two also
		// trigger the reset.
		_resetSave1.GetComponent<Button>().onClick.AddListener (() => {
			ResetSave ();
		});
		_resetSave2.GetComponent<Button>().onClick.AddListener (() => {
			ResetSave ();
		});

	}

	/// <summary>
	/// Shows or hides the replay buttons on both the normal and the high score death screens
	/// together.
	/// </summary>
	public void ToggleReplayButton(bool active){
		_everyplayDeathButton.SetActive (active);
		_everyplayHighscoreButton.SetActive (active);
	}

	/// <summary>
	/// Wipes the save on the third click and loads the scene named "empty"; clicks one and two only
	/// raise the counter.
	/// </summary>
	void ResetSave(){
		countToResetSave++;
		if (countToResetSave >= 3) {
			GameManager.Instance.ResetSave ();
			SceneManager.LoadScene ("empty");
		}
	}

	//when this object updates
	public void Update ()
	{
		//if invincibility timer is active
		if(_isInvincibleTimerActive)
		{

			// During the item-sequence tutorial, before the second trick activation, the timer is
			// held full; because this also needs a value above 0, DisableManeuver360 setting it to
			// 0 still ends it on the next frame.
			if (TutorialManager.Instance.IsItemSequenceTutorialStarted && !_surfer.IsSecondTrickActivation && _invincibleTimerValue > 0) {
				_invincibleTimerValue = 1;
			} else {
				//update timer
				_invincibleTimerValue -= Time.deltaTime/_surfer.InvincibleTime;
			}

			_invincibleTimerFill.fillAmount = _invincibleTimerValue;

			// The 360 ending turns off god mode if still on but, unlike pipe, backflip, superman
			// and magnetic, does not call Reset.
			if( _invincibleTimerValue <= 0)
			{
				_isInvincibleTimerActive = false;
				_invincibleTimerValue = 1;
				_surfer.SurferWaveGenerator.CanSpawnBonuses = true;

				//deactivate invincibility
				if (_surfer.IsInvincible) {
					_surfer.DisableGodMode(false);
				}
			}
		}

		//if pipe timer is active
		if(_isPipeTimerActive)
		{
			//update timer
			_pipeTimerValue -= Time.deltaTime/(_surfer.PipeTime + 6);
			_pipeTimerFill.fillAmount = _pipeTimerValue;
			
			if( _pipeTimerValue <= 0)
			{
				_isPipeTimerActive = false;
				_pipeTimerValue = 1;
				_surfer.SurferWaveGenerator.CanSpawnBonuses = true;

				Reset ();
			}
		}

		//if cutback timer is active
		if(_isCutbackTimerActive)
		{
			//update timer
			_cutbackTimerValue -= Time.deltaTime/_surfer.CutbackTime;
			_cutbackTimerFill.fillAmount = _cutbackTimerValue;
			
			if( _cutbackTimerValue <= 0)
			{
				_isCutbackTimerActive = false;
				_cutbackTimerValue = 1;
				_surfer.SurferWaveGenerator.CanSpawnBonuses = true;

				//deactivate invincibility
				if (_surfer.IsInvincible) {
					_surfer.DisableGodMode(false);
				}
			}
		}

		//if backflip timer is active
		if (_isBackflipTimerActive) {
			//update timer
			_backflipTimerValue -= Time.deltaTime/_surfer.BackflipTime;
			_backflipTimerFill.fillAmount = _backflipTimerValue;

			// Backflip mode is written back to true every frame while the timer runs, and cleared
			// along with animator layer 1 weights when it ends.
			_surfer.IsInBackflipMode = true;
			
			if( _backflipTimerValue <= 0)
			{
				_isBackflipTimerActive = false;
				_surfer.IsInBackflipMode = false;
				_backflipTimerValue = 1;
				_surfer._spriteAnimator.SetLayerWeight(1, 0);
				_surfer._boardAnimator.SetLayerWeight(1, 0);
				_surfer.SurferWaveGenerator.CanSpawnBonuses = true;

				Reset ();
			}
		}

		//if Superman timer is active
		if(_isSupermanTimerActive)
		{
			//update timer
			_supermanTimerValue -= Time.deltaTime/_surfer.SupermanTime;
			_supermanTimerFill.fillAmount = _supermanTimerValue;

			// InitSuperMan(true) is called every frame while the timer runs; InitSuperMan(false)
			// runs once when it ends.
			_surfer.InitSuperMan(true);
			
			if( _supermanTimerValue <= 0)
			{
				_isSupermanTimerActive = false;
				_supermanTimerValue = 1;
				
				//Superman Feedback Ui
				_surfer._supermanFeedbackObject.SetActive(false);
				_surfer.SurferWaveGenerator.CanSpawnBonuses = true;

				_surfer.InitSuperMan(false);

				Reset ();
			}
		}

		//if magnetic timer is active
		if(_isMagneticTimerActive)
		{
			//update timer
			_magneticTimerValue -= Time.deltaTime/_surfer.MagneticTime;
			_magneticTimerFill.fillAmount = _magneticTimerValue;
			
			if( _magneticTimerValue <= 0)
			{
				_isMagneticTimerActive = false;
				_magneticTimerValue = 1;
				
				//deactivate magnetism
				_surfer.IsMagnetic = false;

				//magnetic Feedback Ui
				_surfer._magnetFeedbackObject.SetActive(false);
				_surfer.SurferWaveGenerator.CanSpawnBonuses = true;
				Reset ();
			}
		}
	}

	/// <summary>
	/// Requests a thumbnail only when recording is supported and replays are on; the result arrives
	/// later through ThumbnailTextureReady.
	/// </summary>
	public void SetEveryplayThumb() {
		if (Everyplay.IsRecordingSupported() && GameManager.Instance.GoSurfSave.IsReplayOn) {
			Debug.Log("SetEveryplayThumb");
			Everyplay.TakeThumbnail();
		}
	}

	/// <summary>
	/// Crops a centred square of side Screen.height from the thumbnail and uses it on both death
	/// screens; at 1920 by 1080 the square starts at x = (1920 - 1080) * 0.5 = 420 and is 1080
	/// wide.
	/// </summary>
	private void ThumbnailTextureReady(Texture2D texture, bool portrait) {
		Debug.Log ("Setting Thumb Sprite");
		if (texture == _everyplayThumbTexture) {
			Debug.Log ("Setting Thumb Sprite 2");
			Sprite sprite;
			sprite = Sprite.Create (texture, new Rect(new Vector2((Screen.width-Screen.height)*0.5f, 0), new Vector2(Screen.height, Screen.height)), Vector2.zero);
			_deathEveryplayThumb.sprite = sprite;
			_highscoreEveryplayThumb.sprite = sprite;
		}
	}

	public void ShowEveryplayModal() {
		Everyplay.ShowSharingModal();
	}

	public void ShowEveryplayHub() {
		Everyplay.Show();
	}

	public void EnableLoadingPanel(){
		_loadingPanel.GetComponent<ScreenTransitionAnimator>().EnableScreen();
	}

	void DisableLoadingPanel(){
		_loadingPanel.GetComponent<ScreenTransitionAnimator>().DisableScreen();
	}

	public void EnableMainMenu(){
		_mainMenuPanel.SetActive(true);
	}

	/// <summary>
	/// Hides the menu, turns on the HUD and starts the run in one step.
	/// </summary>
	void GameAutoStart(){
		DisableMainMenu();
		_hudController.gameObject.SetActive(true);
		OnPressStart();
	}

	public void DisableMainMenu(){
		_mainMenuPanel.GetComponent<ScreenTransitionAnimator>().DisableScreen();
	}

	//this is an event listener for the invincibility bonus
	public void DisableManeuver360()
	{
		_invincibleTimerValue = 0;
	}

	/// <summary>
	/// Starts a maneuver: Reset first clears any earlier group, then the chosen group's panel
	/// opens, its first slot animates in and its counter becomes 1. The gem counts towards
	/// LifeTimeGems, and a type with no case only resets and counts.
	/// </summary>
	public void InitManeuvers(BonusController.BonusType maneuver){
		Reset ();

		GameManager.Instance.GoSurfSave.LifeTimeGems++;

		switch (maneuver) {
		case BonusController.BonusType.Maneuver360:
			_purpleSquaresPanel.SetActive (true);
			//Start the animation of the first glowing
			_purpleSquaresList [0].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");
			_activePurpleSquares++;
			_bonusNow = BonusController.BonusType.Maneuver360;
			break;
		case BonusController.BonusType.Pipe:
			_greenBallsPanel.SetActive (true);
			//Start the animation of the first glowing
			_greenBallsList [0].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");
			_activeGreenBalls++;
			_bonusNow = BonusController.BonusType.Pipe;
			break;
		case BonusController.BonusType.Cutback:
			_cutbackPanel.SetActive (true);
			//Start the animation of the first glowing
			_cutbackList [0].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");
			_activeCutback++;
			_bonusNow = BonusController.BonusType.Cutback;
			break;
		case BonusController.BonusType.Backflip:
			_backflipPanel.SetActive (true);
			//Start the animation of the first glowing
			_backflipList [0].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");
			_activeBackflip++;
			_bonusNow = BonusController.BonusType.Backflip;
			break;
		case BonusController.BonusType.Superman:
			_supermanPanel.SetActive (true);
			//Start the animation of the first glowing
			_supermanList [0].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");
			_activeSuperman++;
			_bonusNow = BonusController.BonusType.Superman;
			break;
		}
	}

	/// <summary>
	/// Lights the next slot of the current group and, when the count reaches the group size, shines
	/// the gems 0.2 seconds later, plays the completed sound and shows the maneuver text. For pipe,
	/// counts 1, 2 and 3 light slots 1, 2 and 3, and the fourth gem completes the group; the
	/// counter keeps rising after that, so completion fires only once and the index guard keeps
	/// extra gems from reading past the list.
	/// </summary>
	public void AddGem(){

		GameManager.Instance.GoSurfSave.LifeTimeGems++;

		switch (_bonusNow) {
		case BonusController.BonusType.Maneuver360:
			//start the animation of the corresponding glowing
			if (_activePurpleSquares < 3) {
				_purpleSquaresList [_activePurpleSquares].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");
			}
			_activePurpleSquares++;

			if (_activePurpleSquares == 3) {
				Invoke ("ShineGems", 0.2f);

				// In the guided item-sequence tutorial the tutorial's fifth screen replaces the
				// maneuver text and is shown at most once.
				if (TutorialManager.Instance.IsItemSequenceTutorialStarted && !TutorialManager.Instance.IsItemSequenceGuidedTutorialFinished) {
					if (!TutorialManager.Instance.ItemSequenceScreen5Shown) {
						TutorialManager.Instance.ShowItemSequenceScreen5 ();
					}
				} else {
					//NEW MANEUVER++
					StartCoroutine (ActiveManeuverText (_jumpTextAnimator));
				}
	
				_surfer.SpawnInvincibleFeedback ();

				//sound++
				if (_collectCompletedSound != null) {
					SoundManager.Instance.PlayOneShot (_collectCompletedSound);
				}	
			}


			break;
		case BonusController.BonusType.Pipe:
			//start the animation of the corresponding glowing
			if (_activeGreenBalls < 4) {
				_greenBallsList [_activeGreenBalls].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");     
			}
			_activeGreenBalls++;

			if (_activeGreenBalls == 4) {

				Invoke ("ShineGems", 0.2f);

				//NEW MANEUVER++
				StartCoroutine (ActiveManeuverText (_greenballsTextAnimator));

				//sound++
				if (_collectCompletedSound != null) {
					SoundManager.Instance.PlayOneShot (_collectCompletedSound);
				}	
			}
	
			break;
		case BonusController.BonusType.Cutback:
			//start the animation of the corresponding glowing
			if (_activeCutback < 5) {
				_cutbackList [_activeCutback].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");    
			}
			_activeCutback++;

			if (_activeCutback == 5) {
				
				Invoke ("ShineGems", 0.2f);

				//NEW MANEUVER++
				StartCoroutine (ActiveManeuverText (_cutbackTextAnimator));

				//sound++
				if (_collectCompletedSound != null) {
					SoundManager.Instance.PlayOneShot (_collectCompletedSound);
				}	
			}
	
			break;
		case BonusController.BonusType.Backflip:
			//start the animation of the corresponding glowing
			if (_activeBackflip < 3) {
				_backflipList [_activeBackflip].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");    
			}
			_activeBackflip++;

			if (_activeBackflip == 3) {
				
				Invoke ("ShineGems", 0.2f);

				//NEW MANEUVER++
				StartCoroutine (ActiveManeuverText (_backflipTextAnimator));

				//sound++
				if (_collectCompletedSound != null) {
					SoundManager.Instance.PlayOneShot (_collectCompletedSound);
				}	
			}

			break;
		case BonusController.BonusType.Superman:
			//start the animation of the corresponding glowing
			if (_activeSuperman < 3) {
				_supermanList [_activeSuperman].transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateSlotIn");    
			}
			_activeSuperman++;

			if (_activeSuperman == 3) {

				Invoke ("ShineGems", 0.2f);

				//NEW MANEUVER++
				StartCoroutine (ActiveManeuverText (_supermanTextAnimator));
	
				//sound++
				if (_collectCompletedSound != null) {
					SoundManager.Instance.PlayOneShot (_collectCompletedSound);
				}	
			}
	
			break;

		}
	}

	/// <summary>
	/// Clears any other in-game message, shows this text for _delayAnimationManeuversOUT seconds
	/// and then hides it and clears the message flag.
	/// </summary>
	IEnumerator ActiveManeuverText(Animator animator)
	{
		ResetInGameMsgs ();
		_isIngameMsgShowing = true;

		animator.gameObject.SetActive(true);

		yield return new WaitForSeconds(_delayAnimationManeuversOUT);
		animator.gameObject.SetActive(false);
		_isIngameMsgShowing = false;
	}

	//this is an event listener for the invincibility bonus
	public void ActivateTimer()
	{
		HideAllGems ();

		//Initalize timers
		StartCoroutine(GrowFill ());
	}

	/// <summary>
	/// Stops bonus spawning, clears existing bonuses after 0.167 seconds and resets every group
	/// before showing the magnetic timer; it doesn't read or change _bonusNow.
	/// </summary>
	public void ActivateMagneticTimer(){
		_surfer.SurferWaveGenerator.CanSpawnBonuses = false;
		Invoke ("ClearBonuses", 0.167f);

		Reset ();

		_magneticPanel.SetActive(true);
		//Initalize timers
		_magneticTimerRoot.SetActive(true);
		_magneticTimerRoot.GetComponent<Animator> ().SetTrigger ("AnimateGrow");
		StartCoroutine (GrowMagneticFill ());
	}

	private void ClearBonuses(){
		_surfer.SurferWaveGenerator.ClearBonuses ();
	}

	//animates empty Timer buckets and full Timer bucket
	private IEnumerator GrowFill()
	{
		//delay 1 second so other methods can run first
		yield return new WaitForSeconds(1.0f);

		//animates the empty Timer buckets
		switch (_bonusNow) {
		case BonusController.BonusType.Pipe:
			_surfer.SurferWaveGenerator.CanSpawnBonuses = false;
			_pipeTimerRoot.SetActive(true);
			_pipeTimerRoot.GetComponent<Animator> ().SetTrigger ("AnimateGrow");

			_pipeTimerFill.gameObject.SetActive(true);
			_pipeTimerFill.gameObject.GetComponent<Animator>().SetTrigger ("AnimateGrow");
			//animates the full Timer bucket
			StartCoroutine(StartPipeCount());
			break;
		case BonusController.BonusType.Maneuver360:
			_surfer.SurferWaveGenerator.CanSpawnBonuses = false;
			_invincibleTimerRoot.SetActive(true);
			_invincibleTimerRoot.GetComponent<Animator> ().SetTrigger ("AnimateGrow");
			
			_invincibleTimerFill.gameObject.SetActive(true);
			_invincibleTimerFill.gameObject.GetComponent<Animator>().SetTrigger ("AnimateGrow");
			//animates the full Timer bucket
			StartCoroutine(StartInvincibleCount());
			break;
		case BonusController.BonusType.Cutback:
			_surfer.SurferWaveGenerator.CanSpawnBonuses = false;
			_cutbackTimerRoot.SetActive(true);
			_cutbackTimerRoot.GetComponent<Animator> ().SetTrigger ("AnimateGrow");
			
			_cutbackTimerFill.gameObject.SetActive(true);
			_cutbackTimerFill.gameObject.GetComponent<Animator>().SetTrigger ("AnimateGrow");
			//animates the full Timer bucket
			StartCoroutine(StartCutbackCount());
			break;
		case BonusController.BonusType.Backflip:
			_surfer.SurferWaveGenerator.CanSpawnBonuses = false;
			_backflipTimerRoot.SetActive(true);
			_backflipTimerRoot.GetComponent<Animator> ().SetTrigger ("AnimateGrow");
			
			_backflipTimerFill.gameObject.SetActive(true);
			_backflipTimerFill.gameObject.GetComponent<Animator>().SetTrigger ("AnimateGrow");
			//animates the full Timer bucket
			StartCoroutine(StartBackflipCount());
			break;
		case BonusController.BonusType.Superman:
			_surfer.SurferWaveGenerator.CanSpawnBonuses = false;
			_supermanTimerRoot.SetActive(true);
			_supermanTimerRoot.GetComponent<Animator> ().SetTrigger ("AnimateGrow");
			
			_supermanTimerFill.gameObject.SetActive(true);
			_supermanTimerFill.gameObject.GetComponent<Animator>().SetTrigger ("AnimateGrow");
			//animates the full Timer bucket
			StartCoroutine(StartSupermanCount());
			break;
		}




	}

	/// <summary>
	/// Waits one second before showing the magnetic fill, matching the wait in GrowFill.
	/// </summary>
	private IEnumerator GrowMagneticFill(){
		yield return new WaitForSeconds(1.0f);
		
		_magneticTimerFill.gameObject.SetActive(true);
		_magneticTimerFill.gameObject.GetComponent<Animator>().SetTrigger ("AnimateGrow");
		//animates the full Timer bucket
		StartCoroutine(StartMagneticCount());
	}

	//wait the start delay and then activate particular event
	private IEnumerator StartInvincibleCount()
	{
		yield return new WaitForSeconds(_delayStartTimersManeuvers);

		//ActivateInvincible
		_surfer.ActivateGodMode();

		//start timer
		_isInvincibleTimerActive = true;

		_surfer.SurferWaveGenerator.ClearBonuses();

		if (TutorialManager.Instance.IsItemSequenceTutorialFinished) {
			//NEW MANEUVER++
			StartCoroutine (ActiveManeuverText (_jumpActivatedTextAnimator));
			_isIngameMsgShowing = false;
		}
	}
	
	/// <summary>
	/// Pipe only raises its flag and shows its text; unlike the other maneuvers it doesn't clear
	/// bonuses on the wave.
	/// </summary>
	private IEnumerator StartPipeCount()
	{
		yield return new WaitForSeconds(_delayStartTimersManeuvers);

		//start timer
		_isPipeTimerActive = true;

		//NEW MANEUVER++
		StartCoroutine (ActiveManeuverText (_greenballsActivatedTextAnimator));
	}

	private IEnumerator StartCutbackCount()
	{
		yield return new WaitForSeconds(_delayStartTimersManeuvers);

		//start timer
		_isCutbackTimerActive = true;

		_surfer.SurferWaveGenerator.ClearBonuses();

		//NEW MANEUVER++
		StartCoroutine (ActiveManeuverText (_cutbackActivatedTextAnimator));
	}

	private IEnumerator StartBackflipCount()
	{
		yield return new WaitForSeconds(_delayStartTimersManeuvers);

		//start timer
		_isBackflipTimerActive = true;

		_surfer.SurferWaveGenerator.ClearBonuses();

		//NEW MANEUVER++
		StartCoroutine (ActiveManeuverText (_backflipActivatedTextAnimator));
	}

	private IEnumerator StartSupermanCount()
	{
		yield return new WaitForSeconds(_delayStartTimersManeuvers);

		//start timer
		_isSupermanTimerActive = true;

		_surfer.SurferWaveGenerator.ClearBonuses();
		
		//NEW MANEUVER++
		StartCoroutine (ActiveManeuverText (_supermanActivatedTextAnimator));
	}

	/// <summary>
	/// Magnetic only raises its flag; magnetism on the surfer is switched off in Update when the
	/// timer ends.
	/// </summary>
	private IEnumerator StartMagneticCount()
	{
		yield return new WaitForSeconds(_delayStartTimersManeuvers);
		
		//start timer
		_isMagneticTimerActive = true;
	}

	/// <summary>
	/// Triggers the grow animation on every slot of the current group and starts a jump coroutine
	/// per slot with its index, so with four pipe gems the jumps start at 0, 0.08, 0.16 and 0.24
	/// seconds.
	/// </summary>
	private void ShineGems(){
		int iteratorDelayAnimation = 0;
		switch (_bonusNow) {

		case BonusController.BonusType.Maneuver360:
			foreach (GameObject gemStateNoActive in _purpleSquaresList) {
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateScreenGrow");

				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				// The coroutine is started by name, which takes a single argument, so the Animator
				// and the index travel together in one object array.
				StartCoroutine ("StartJumpGems", parms);
			}
			break;
		case BonusController.BonusType.Pipe:
			foreach (GameObject gemStateNoActive in _greenBallsList) {
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateScreenGrow");

				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("StartJumpGems", parms);
			}
			break;
		case BonusController.BonusType.Cutback:
			foreach (GameObject gemStateNoActive in _cutbackList) {
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateScreenGrow");

				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("StartJumpGems", parms);
			}
		break;
		case BonusController.BonusType.Backflip:
			foreach (GameObject gemStateNoActive in _backflipList) {
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateScreenGrow");

				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("StartJumpGems", parms);
			}
		break;
		case BonusController.BonusType.Superman:
			foreach (GameObject gemStateNoActive in _supermanList) {
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("AnimateScreenGrow");

				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("StartJumpGems", parms);
			}
		break;
		
		}

	}

	/// <summary>
	/// Unpacks the Animator and index and triggers AnimateJump after index times
	/// _delayAnimationLGemsActived seconds.
	/// </summary>
	IEnumerator StartJumpGems(object[] parms){
		Animator anim = (Animator) parms[0];
		int index = (int) parms[1];

		yield return new WaitForSeconds(index * _delayAnimationLGemsActived);
		//animation for each Gem
		anim.SetTrigger ("AnimateJump");
	}

	/// <summary>
	/// Starts a hide coroutine for each slot of the current group, staggered by index in the same
	/// way as ShineGems.
	/// </summary>
	public void HideAllGems(){
		int iteratorDelayAnimation = 0;
		switch (_bonusNow) {
		case BonusController.BonusType.Pipe:
			foreach (GameObject gemStateNoActive in _greenBallsList) {
				//animation for each Gem
				
				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("HideGems", parms);
			}
			break;
		case BonusController.BonusType.Maneuver360:
			foreach (GameObject gemStateNoActive in _purpleSquaresList) {
				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("HideGems", parms);
			}
			break;
		case BonusController.BonusType.Cutback:
			foreach (GameObject gemStateNoActive in _cutbackList) {
				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("HideGems", parms);
			}
			break;
		case BonusController.BonusType.Backflip:
			foreach (GameObject gemStateNoActive in _backflipList) {
				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("HideGems", parms);
			}
			break;
		case BonusController.BonusType.Superman:
			foreach (GameObject gemStateNoActive in _supermanList) {
				object[] parms = new object[2]{gemStateNoActive.transform.parent.GetComponent<Animator>(), iteratorDelayAnimation++ };
				StartCoroutine ("HideGems", parms);
			}
			break;
		}
	}

	/// <summary>
	/// Triggers AnimateJumpOut after index times _delayAnimationLGemsHide seconds.
	/// </summary>
	IEnumerator HideGems(object[] parms){
		Animator anim = (Animator) parms[0];
		int index = (int) parms[1];
		
		yield return new WaitForSeconds(index * _delayAnimationLGemsHide);
		//animation for each Gem
		anim.SetTrigger ("AnimateJumpOut");
	}

	//resets the UI
	private void ResetGreenSlots()
	{
		//deactivate the green timer and all sprite slots
		//loop through green gem state sprite backings
		foreach (GameObject gemStateNoActive in _greenBallsList)
		{
			//reset gem slot animation
			if(gemStateNoActive.activeInHierarchy){
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("Reset");
			}

			gemStateNoActive.GetComponent<Image>().color = Color.clear;
		}
		
		//deactivate the green timer
		if(_pipeTimerFill.gameObject.activeInHierarchy)
		{
			_pipeTimerFill.gameObject.GetComponent<Animator> ().SetTrigger ("Reset");
			_pipeTimerFill.gameObject.SetActive(false);
		}
		
		if(_pipeTimerRoot.activeInHierarchy)
		{
			_pipeTimerRoot.GetComponent<Animator> ().SetTrigger ("Reset");
			_pipeTimerRoot.SetActive(false);
		}

		_greenBallsPanel.SetActive (false);
		_activeGreenBalls = 0;

		foreach (GameObject ball in _greenBallsList) {
			ball.transform.parent.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same steps as ResetGreenSlots, applied to the 360 group and the invincibility timer.
	/// </summary>
	private void ResetPurpleSlots()
	{
		//deactivate the purple timer and all sprite slots
		//loop through purple gem state sprite backings
		foreach (GameObject gemStateNoActive in _purpleSquaresList)
		{
			//reset gem slot animation
			if(gemStateNoActive.activeInHierarchy){
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("Reset");
			}
			gemStateNoActive.GetComponent<Image>().color = Color.clear;
		}
		
		//deactivate the purple timer
		if(_invincibleTimerFill.gameObject.activeInHierarchy)
		{
			_invincibleTimerFill.gameObject.GetComponent<Animator> ().SetTrigger ("Reset");
			_invincibleTimerFill.gameObject.SetActive(false);
		}
		
		if(_invincibleTimerRoot.activeInHierarchy)
		{
			_invincibleTimerRoot.GetComponent<Animator> ().SetTrigger ("Reset");
			_invincibleTimerRoot.SetActive(false);
		}

		_purpleSquaresPanel.SetActive (false);
		_activePurpleSquares = 0;

		foreach (GameObject square in _purpleSquaresList) {
			square.transform.parent.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same steps as ResetGreenSlots, applied to the cutback group and timer.
	/// </summary>
	private void ResetCutbackSlots()
	{
		//deactivate the cutback timer and all sprite slots
		//loop through cutback gem state sprite backings
		foreach (GameObject gemStateNoActive in _cutbackList)
		{
			//reset gem slot animation
			if(gemStateNoActive.activeInHierarchy){
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("Reset");
			}

			gemStateNoActive.GetComponent<Image>().color = Color.clear;
		}
		
		//deactivate the cutback timer
		if(_cutbackTimerFill.gameObject.activeInHierarchy)
		{
			_cutbackTimerFill.gameObject.GetComponent<Animator> ().SetTrigger ("Reset");
			_cutbackTimerFill.gameObject.SetActive(false);
		}
		
		if(_cutbackTimerRoot.activeInHierarchy)
		{
			_cutbackTimerRoot.GetComponent<Animator> ().SetTrigger ("Reset");
			_cutbackTimerRoot.SetActive(false);
		}

		_cutbackPanel.SetActive (false);
		_activeCutback = 0;

		foreach (GameObject cutback in _cutbackList) {
			cutback.transform.parent.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same steps as ResetGreenSlots, applied to the backflip group and timer.
	/// </summary>
	private void ResetBackflipSlots()
	{
		//deactivate the backflip timer and all sprite slots
		//loop through backflip gem state sprite backings
		foreach (GameObject gemStateNoActive in _backflipList)
		{
			//reset gem slot animation
			if(gemStateNoActive.activeInHierarchy){
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("Reset");
			}

			gemStateNoActive.GetComponent<Image>().color = Color.clear;
		}
		
		//deactivate the backflip timer
		if(_backflipTimerFill.gameObject.activeInHierarchy)
		{
			_backflipTimerFill.gameObject.GetComponent<Animator> ().SetTrigger ("Reset");
			_backflipTimerFill.gameObject.SetActive(false);
		}
		
		if(_backflipTimerRoot.activeInHierarchy)
		{
			_backflipTimerRoot.GetComponent<Animator> ().SetTrigger ("Reset");
			_backflipTimerRoot.SetActive(false);
		}
		
		_backflipPanel.SetActive (false);
		_activeBackflip = 0;
		
		foreach (GameObject backflip in _backflipList) {
			backflip.transform.parent.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same steps as ResetGreenSlots, applied to the superman group and timer.
	/// </summary>
	private void ResetSupermanSlots()
	{
		//deactivate the superman timer and all sprite slots
		//loop through superman gem state sprite backings
		foreach (GameObject gemStateNoActive in _supermanList)
		{
			//reset gem slot animation
			if(gemStateNoActive.activeInHierarchy){
				gemStateNoActive.transform.parent.GetComponent<Animator> ().SetTrigger ("Reset");
			}
		
			gemStateNoActive.GetComponent<Image>().color = Color.clear;
		}
		
		//deactivate the superman timer
		if(_supermanTimerFill.gameObject.activeInHierarchy)
		{
			_supermanTimerFill.gameObject.GetComponent<Animator> ().SetTrigger ("Reset");
			_supermanTimerFill.gameObject.SetActive(false);
		}
		
		if(_supermanTimerRoot.activeInHierarchy)
		{
			_supermanTimerRoot.GetComponent<Animator> ().SetTrigger ("Reset");
			_supermanTimerRoot.SetActive(false);
		}
		
		_supermanPanel.SetActive (false);
		_activeSuperman = 0;
		
		foreach (GameObject superman in _supermanList) {
			superman.transform.parent.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Clears the surfer's current bonus, zeroes every slot counter, empties all five slot groups
	/// and hides the magnetic timer and panel. Timer flags aren't touched here; Update clears them
	/// when each timer runs out.
	/// </summary>
	public void ResetScreen ()
	{
		_surfer.CurrentBonus = BonusController.BonusType.None;
		_surfer.inBonus = false;

		_activePurpleSquares = 0;
		_activeGreenBalls = 0;
		_activeCutback = 0;
		_activeBackflip = 0;
		_activeSuperman = 0;

		ResetGreenSlots ();
		ResetPurpleSlots ();
		ResetCutbackSlots ();
		ResetBackflipSlots ();
		ResetSupermanSlots ();

		if (_magneticTimerFill.gameObject.activeInHierarchy) {
			_magneticTimerFill.gameObject.GetComponent<Animator> ().SetTrigger ("Reset");
			_magneticTimerFill.gameObject.SetActive (false);
		}

		if (_magneticTimerRoot.activeInHierarchy) {
			_magneticTimerRoot.GetComponent<Animator> ().SetTrigger ("Reset");
			_magneticTimerRoot.SetActive (false);
		}
		_magneticPanel.SetActive (false);
	}

	/// <summary>
	/// ResetScreen plus the head display: every head is hidden and only the current surfer's head
	/// is shown.
	/// </summary>
	public void Reset ()
	{
		ResetScreen ();

		foreach (GameObject head in _headsList) {
			head.SetActive (false);
		}

		_headsList [GameManager.Instance.GoSurfSave.CurrentSurferIndex].SetActive (true);
	}

	public void NotShowingIngameMsg(){
		_isIngameMsgShowing = false;
	}

	/// <summary>
	/// Clears any other in-game message first, shows the unlocked message and hides it after three
	/// seconds.
	/// </summary>
	public void ShowCharacterUnlock(){
		ResetInGameMsgs ();

		_isIngameMsgShowing = true;
		_characterUnlockedMsg.SetActive (true);

		Invoke ("HideCharacterUnlock", 3.0f);
	}

	/// <summary>
	/// Plays the out transition and clears the message flag only once that transition's time has
	/// passed.
	/// </summary>
	public void HideCharacterUnlock(){
		_characterUnlockedMsg.GetComponent<ScreenTransitionAnimator> ().DisableScreen ();
		Invoke ("NotShowingIngameMsg", _characterUnlockedMsg.GetComponent<ScreenTransitionAnimator> ()._outAnimTime);
	}

	/// <summary>
	/// In a challenge, the creator gets the send screen; otherwise travelled distance against the
	/// enemy score picks the screen, with greater meaning victory, equal meaning draw and less
	/// meaning defeat. Outside a challenge the ad is unloaded, every ad callback is pointed at
	/// HandleResultInterstitial, and the death screen is shown only when the surfer can't retry.
	/// </summary>
	public void ShowDeathScreen(){

		_shouldShowAnyUnlockScreen = _screenUnlockManager.HasScreenToShow () && _surfer.ShouldShowLevelUp;

		if (GameManager.Instance.IsPerformingChallenge) {
			if (GameManager.Instance.IsChallengeCreator) {
				_challengeSendDeathScreen.SetActive (true);
			} else {

				if (_surfer.TravelledDistance > GameManager.Instance.CurrentChallengeEnemy.Score) {
					_challengeVictoryDeathScreen.SetActive (true);
				} else if (_surfer.TravelledDistance == GameManager.Instance.CurrentChallengeEnemy.Score) {
					_challengeDrawDeathScreen.SetActive (true);
				} else {
					_challengeDefeatDeathScreen.SetActive (true);
				}
			}
		} else {
			AdvertisingManager.Instance.UnLoad();
			AdvertisingManager.Instance.SetDelegate(HandleResultInterstitial, HandleResultInterstitial, HandleResultInterstitial);
			_deathScreen.SetActive (!GameManager.Instance.CurrentSurfer.CanRetry());

		}
	}

	/// <summary>
	/// Same choice as ShowDeathScreen, plus the high score sound, and outside a challenge the high
	/// score screen is always shown.
	/// </summary>
	public void ShowHighScoreDeathScreen(){

		_shouldShowAnyUnlockScreen = _screenUnlockManager.HasScreenToShow () && _surfer.ShouldShowLevelUp;
		if (_highScoreSound != null) {
			SoundManager.Instance.PlayOneShot (_highScoreSound);
		}
		
		if (GameManager.Instance.IsPerformingChallenge) {
			if (GameManager.Instance.IsChallengeCreator) {
				_challengeSendDeathScreen.SetActive (true);
			} else {
				if (_surfer.TravelledDistance > GameManager.Instance.CurrentChallengeEnemy.Score) {
					_challengeVictoryDeathScreen.SetActive (true);
				} else if (_surfer.TravelledDistance == GameManager.Instance.CurrentChallengeEnemy.Score) {
					_challengeDrawDeathScreen.SetActive (true);
				} else {
					_challengeDefeatDeathScreen.SetActive (true);
				}
			}
		} else {
			AdvertisingManager.Instance.UnLoad();
			AdvertisingManager.Instance.SetDelegate(HandleResultInterstitial, HandleResultInterstitial, HandleResultInterstitial);
			_highScoreDeathScreen.SetActive (true);
			
		}
	}

	public void ShowGiftScreen() {
		_giftScreen.SetActive (true);
	}

	public void ShowUnlockScreenOnDeath(){
		_screenUnlockManager.CheckUnlockScreen ();
		_isHighScoreScreen = false;
	}

	/// <summary>
	/// Picks the card whose _enableLevel equals the player level (the last one in the list if
	/// several match) and shows its image and name; with no match the screen opens with no portrait
	/// turned on.
	/// </summary>
	public void ShowCharacterUnlockDeathScreen(){

		SurferCardController unlockCard = null;

		foreach (SurferCardController card in _surferCardList) {
			if(card._enableLevel == GameManager.Instance.GoSurfSave.PlayerLevel){
				unlockCard = card;
			}
		}

		if (unlockCard != null) {
			
			switch (unlockCard._type) {
			case SurferCardController.CardType.Rob:
				//show rob image
				_robImage.SetActive (true);
				_robName.SetActive (true);
				break;
			case SurferCardController.CardType.JJ:
				//show jj image
				_jjImage.SetActive (true);
				_jjName.SetActive (true);
				break;
			case SurferCardController.CardType.Kate:
				//show kate image
				_kateImage.SetActive (true);
				_kateName.SetActive (true);
				break;
			case SurferCardController.CardType.Buttons:
				//show buttons image
				_buttonsImage.SetActive (true);
				_buttonsName.SetActive (true);
				break;
			case SurferCardController.CardType.Samoa:
				//show samoa image
				_samoaImage.SetActive (true);
				_samoaName.SetActive (true);
				break;
			}

		}

		_characterUnlockDeathScreen.SetActive(true);
		_isHighScoreScreen = false;

	}

	public void ShowUnlockScreenOnHighScoreDeath(){
		_screenUnlockManager.CheckUnlockScreen ();
		_isHighScoreScreen = false;
	}
	
	/// <summary>
	/// Same as ShowCharacterUnlockDeathScreen but marks the screen as coming from a high score.
	/// </summary>
	public void ShowCharacterUnlockHighScoreDeathScreen(){


		SurferCardController unlockCard = null;

		foreach (SurferCardController card in _surferCardList) {
			if(card._enableLevel == GameManager.Instance.GoSurfSave.PlayerLevel){
				unlockCard = card;
			}
		}

		if (unlockCard != null) {
			
			switch (unlockCard._type) {
			case SurferCardController.CardType.Rob:
				//show rob image
				_robImage.SetActive (true);
				_robName.SetActive (true);
				break;
			case SurferCardController.CardType.JJ:
				//show jj image
				_jjImage.SetActive (true);
				_jjName.SetActive (true);
				break;
			case SurferCardController.CardType.Kate:
				//show kate image
				_kateImage.SetActive (true);
				_kateName.SetActive (true);
				break;
			case SurferCardController.CardType.Buttons:
				//show buttons image
				_buttonsImage.SetActive (true);
				_buttonsName.SetActive (true);
				break;
			case SurferCardController.CardType.Samoa:
				//show samoa image
				_samoaImage.SetActive (true);
				_samoaName.SetActive (true);
				break;
			}
			
		}

		_characterUnlockDeathScreen.SetActive (true);
		_isHighScoreScreen = true;
	}

	/// <summary>
	/// Closes the unlock-manager screen and restarts through the ad path.
	/// </summary>
	public void SkipScreenUnlock(){
		_screenUnlockManager.DisableUnlockScreen ();
		SurferRestartGame ();
	}

	public void SkipCharacterUnlock(){
		_characterUnlockDeathScreen.GetComponent<ScreenTransitionAnimator> ().DisableScreen ();
		SurferRestartGame ();

	}

	public void ShowSharkModePopup(){
		_sharkModePopup.SetActive (true);
	}

	/// <summary>
	/// Sets shark mode before starting the run so the run begins in that mode.
	/// </summary>
	public void SharkModeYes(){
		_sharkModePopup.SetActive (false);
		_mainMenuPanel.GetComponent<ScreenTransitionAnimator> ().DisableScreen ();
		_hudController.gameObject.SetActive (true);

		_surfer.SetSharkMode (true);
		_surfer.OnPressStart ();
		AnalyticManager.Instance.Track ("shark_mode_yes");
	}

	public void SharkModeNo(){
		_sharkModePopup.SetActive (false);
		_surfer.SetSharkMode (false);
		AnalyticManager.Instance.Track ("shark_mode_no");
	}

	public void PlayClickSound(){
		SoundManager.Instance.PlayOneShot (_uiClickSound);
	}

	/// <summary>
	/// Clears all maneuver UI before the HUD countdown begins.
	/// </summary>
	public void EnableCountdown(){
		ResetScreen ();
		_hudController.EnableCountdown ();
	}

	public void OnPressStart(){
		_mainMenuPanel.SetActive (false);
		_surfer.OnPressStart ();
	}

	/// <summary>
	/// Picks one step in priority order: the tutorial's final screen (only at player level 1), then
	/// the character unlock, then the unlock-manager screen, else a restart. Each unlock flag is
	/// cleared after its screen opens, so the next call moves on to the next step.
	/// </summary>
	public void RestartGame(){
		if (TutorialManager.Instance.IsBasicTutorialFinished && !TutorialManager.Instance.IsFinalTutorialFinished && GameManager.Instance.GoSurfSave.PlayerLevel == 1) {
			TutorialManager.Instance.ShowBasicScreenFinal();
		} else if(ShouldShowCharacterUnlock){
			ShowCharacterUnlockDeathScreen();
			ShouldShowCharacterUnlock = false;
		} else if(ShouldShowAnyUnlockScreen){
			ShowUnlockScreenOnDeath ();
			ShouldShowAnyUnlockScreen = false;
		} else {
			SurferRestartGame();
		}
	}

	/// <summary>
	/// Confirms the current surfer's death with a delay of 0.
	/// </summary>
	public void ShowScreenDeath(){
		GameManager.Instance.CurrentSurfer.DeathConfirm(0f);
	}

	void OnDisable(){
		AdvertisingManager.Instance.UnLoad ();
	}

	void OnDestroy(){
		Everyplay.ThumbnailTextureReady -= ThumbnailTextureReady;
	}

	/// <summary>
	/// Makes all death-screen buttons non-interactable so they can't start the flow again, then
	/// shows the interstitial; HandleResultInterstitial continues the restart.
	/// </summary>
	public void SurferRestartGame(){
		DeathScreenClick (false);
		AdvertisingManager.Instance.Show(AdvertsingType.VIDEO_INTERSTITIAL, AdvertsingZone.INTERSTITIAL_ZONE, HandleResultInterstitial, GameManager.Instance.ShowAdd);
	}

	/// <summary>
	/// Shows the loading panel and restarts the surfer once the panel's out time has passed.
	/// </summary>
	public void HandleResultInterstitial(){
		EnableLoadingPanel();
		Invoker.InvokeDelayed (_surfer.RestartGame, _loadingPanel.GetComponent<ScreenTransitionAnimator> ()._outAnimTime);
	}

	/// <summary>
	/// Sets the interactable state of every button under the four death screens.
	/// </summary>
	public void DeathScreenClick(bool interactable){

		foreach (Button deathButton in _deathScreen.GetComponentsInChildren<Button>()) {
			deathButton.interactable = interactable;
		}

		foreach (Button highScoreDeathButton in _highScoreDeathScreen.GetComponentsInChildren<Button>()){
			highScoreDeathButton.interactable = interactable;
		}

		foreach (Button deathButton in _deathObstacleScreen.GetComponentsInChildren<Button>()) {
			deathButton.interactable = interactable;
		}

		foreach (Button deathButton in _deathTooLowScreen.GetComponentsInChildren<Button>()) {
			deathButton.interactable = interactable;
		}
	}

	/// <summary>
	/// Same priority as RestartGame, except the tutorial screen has no player level check and the
	/// last step returns to the main menu after the loading panel's out time, without an ad.
	/// </summary>
	public void RestartGameToMainMenu(){
		if (TutorialManager.Instance.IsBasicTutorialFinished && !TutorialManager.Instance.IsFinalTutorialFinished) {
			TutorialManager.Instance.ShowBasicScreenFinal();
		} else if(ShouldShowCharacterUnlock){
			ShowCharacterUnlockDeathScreen();
			ShouldShowCharacterUnlock = false;
		} else if(ShouldShowAnyUnlockScreen){
			ShowUnlockScreenOnDeath ();
			ShouldShowAnyUnlockScreen = false;
		} 
		else {
			EnableLoadingPanel ();
			Invoker.InvokeDelayed (SurferRestartToMainMenu, _loadingPanel.GetComponent<ScreenTransitionAnimator> ()._outAnimTime);
		}
	}

	public void SurferRestartToMainMenu(){
		_hudController.gameObject.SetActive (false);
		_surfer.RestartGameToMainMenu ();
	}

	//toggle the pause
	public void PauseToggle()
	{
		_isPaused = !_isPaused;
		if (!_isPaused) {
			_hudController.EnablePauseCountdown ();
		} else {

			_hudController.HideHUD ();

		}
		
		_surfer.PauseToggle ();
	}

	public void ShowRateScreen(){
		_rateScreen.SetActive (true);
		AnalyticManager.Instance.Track ("ShowRateScreen");
	}

	public void RateShownCompleted(){
		GameManager.Instance.RateShownCompleted();
	}

	/// <summary>
	/// Each rate answer reopens the matching death screen when some distance was travelled, closes
	/// the rate screen with its confirm key, marks the rating as shown and records an analytics
	/// event.
	/// </summary>
	public void RateScreenNoRate(){
		if (_surfer.TravelledDistance > 0) {
			if (_surfer.IsHighScore) {
				ShowHighScoreDeathScreen ();
			} else {
				ShowDeathScreen();
			}
		}
		_rateScreen.GetComponent<RateScreenController> ().deactiveConfirm ("stoked");
		_rateScreen.SetActive (false);
		RateShownCompleted ();
		AnalyticManager.Instance.Track ("RateScreenStokedNo");
	}



	public void RateScreenNoHelpshift(){
		if (_surfer.TravelledDistance > 0) {
			if (_surfer.IsHighScore) {
				ShowHighScoreDeathScreen ();
			} else {
				ShowDeathScreen();
			}
		}
		_rateScreen.GetComponent<RateScreenController> ().deactiveConfirm ("bored");
		_rateScreen.SetActive (false);
		RateShownCompleted ();
		AnalyticManager.Instance.Track ("RateScreenBoredNo");
	}

	/// <summary>
	/// Also opens the app's store page, built from the bundle identifier, before the death screen.
	/// </summary>
	public void RateScreenYesRate(){
		ShowStoreForRate ();
		if (_surfer.TravelledDistance > 0) {
			if (_surfer.IsHighScore) {
				ShowHighScoreDeathScreen ();
			} else {
				ShowDeathScreen();
			}
		}
		_rateScreen.GetComponent<RateScreenController> ().deactiveConfirm ("stoked");
		_rateScreen.SetActive (false);
		RateShownCompleted ();
		AnalyticManager.Instance.Track ("RateScreenStokedYes");
	}

	public void RateScreenYesHelpshift(){
		if (_surfer.TravelledDistance > 0) {
			if (_surfer.IsHighScore) {
				ShowHighScoreDeathScreen ();
			} else {
				ShowDeathScreen();
			}
		}
		_rateScreen.GetComponent<RateScreenController> ().deactiveConfirm ("bored");
		_rateScreen.SetActive (false);
		RateShownCompleted ();
		AnalyticManager.Instance.Track ("RateScreenBoredYes");
	}

	public void ShowStoreForRate(){
		Application.OpenURL ("market://details?id="+Application.bundleIdentifier);
	}

	public void ShowResgatePop(){
		_rescuePopup.gameObject.SetActive (true);
	}

	public void ShowNetworkError() {
		_multiplayerPanel.GetComponent<MultiplayerUiController> ().DisableLoadingOverlay ();
		_errorPopup.SetActive (true);
	}

	/// <summary>
	/// Does nothing unless a message is showing; then it cancels the pending character-unlock hide
	/// calls, resets and hides that message, and hides both texts of the current group only, since
	/// other groups' texts aren't tracked here.
	/// </summary>
	void ResetInGameMsgs(){
		if (_isIngameMsgShowing) {
			CancelInvoke ("HideCharacterUnlock");
			CancelInvoke ("NotShowingIngameMsg");
			if (_characterUnlockedMsg.activeSelf) { 
				_characterUnlockedMsg.GetComponent<Animator> ().SetTrigger ("Reset");
				_characterUnlockedMsg.SetActive (false);
			}

			//turn off the current bonus messages, since the objects are reset and not their Animators
			switch (_bonusNow) {
			case BonusController.BonusType.Maneuver360:
				if (_jumpTextAnimator) {
					_jumpTextAnimator.gameObject.SetActive (false);
				}
				if (_jumpActivatedTextAnimator) {
					_jumpActivatedTextAnimator.gameObject.SetActive (false);
				}
				break;
			case BonusController.BonusType.Pipe:
				if (_greenballsTextAnimator) {
					_greenballsTextAnimator.gameObject.SetActive (false);
				}
				if (_greenballsActivatedTextAnimator) {
					_greenballsActivatedTextAnimator.gameObject.SetActive (false);
				}
				break;
			case BonusController.BonusType.Cutback:
				if (_cutbackTextAnimator) {
					_cutbackTextAnimator.gameObject.SetActive (false);
				}
				if (_cutbackActivatedTextAnimator) {
					_cutbackActivatedTextAnimator.gameObject.SetActive (false);
				}
				break;
			case BonusController.BonusType.Backflip:
				if (_backflipTextAnimator) {
					_backflipTextAnimator.gameObject.SetActive (false);
				}
				if (_backflipActivatedTextAnimator) {
					_backflipActivatedTextAnimator.gameObject.SetActive (false);
				}
				break;
			case BonusController.BonusType.Superman:
				if (_supermanTextAnimator) {
					_supermanTextAnimator.gameObject.SetActive (false);
				}
				if (_supermanActivatedTextAnimator) {
					_supermanActivatedTextAnimator.gameObject.SetActive (false);
				}
				break;
				
			}
		}
	}
}
