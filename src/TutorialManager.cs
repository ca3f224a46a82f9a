/*
 * Runs a tutorial as a chain of hint screens. Each Show method turns on a screen held by the
 * scene's TutorialData, and each Skip method turns it off and schedules the next step, either from
 * a button click wired in LoadMissingData or from a timed MonoBehaviour.Invoke. One _isInteractive
 * flag gates every Skip: it is set 0.2 seconds after a screen opens and cleared when the screen
 * closes, so each click or timer closes only one screen. Some steps hand control to the
 * SurferController by raising its Ready flags, and Show methods that no Skip here reaches, such as
 * ShowBasicScreen5 or ShowItemSequenceScreen7, are public entry points for the rest of the game.
 * Progress flags live both in fields and in GameManager.Instance.GoSurfSave, and each change
 * writes both and then saves.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Single shared instance, filled either by Start on the first TutorialManager or lazily by the
    /// Instance getter.
    /// </summary>
    private static TutorialManager _instance;
    /// <summary>
    /// Gate for every Skip method: a Skip acts only while this is true, and it clears the gate
    /// itself. Show methods reopen it through SetInteractive after 0.2 seconds. Start sets it to
    /// false, so nothing can be skipped until a screen has been shown.
    /// </summary>
    private bool _isInteractive = true;

    public GameObject _qteTrackPrefab;
    public GameObject _itemSequenceQteTrackPrefab;
    public AudioClip _countSound;
    public AudioClip _goSound;
    public AudioClip _perfectSound;
    public AudioClip _unlockSound;

    private SurferController _surfer;

    /// <summary>
    /// Progress flags. Each one mirrors the GoSurfSave property of the same name, is loaded in
    /// Start, and every write below updates the field and the save together before calling
    /// SaveGame.
    /// </summary>
    private bool _isBasicTutorialFinished;
    private bool _isItemSequenceTutorialFinished;
    private bool _isItemSequenceGuidedTutorialFinished;
    private bool _isItemSequenceTutorialStarted;
    private bool _isFinalTutorialFinished;
    private bool _isDeathTutorialFinished;

    private TutorialData _data;

    private bool _isSlowingDown;
    private bool _isSpeedingUp;
    private float _slowDownIterator;

    private bool _isItemSequenceBalloon2Shown;

    /// <summary>
    /// Time.time of the last death that started a close-deaths window in OnWaterDeath. It starts at
    /// 0, so the first check after the death tutorial compares against game start.
    /// </summary>
    private float _timeOfDeath;
    /// <summary>
    /// Length, in seconds, of the window in which water deaths count toward showing the death
    /// screen again.
    /// </summary>
    public float _closeDeathsTime = 30f;
    /// <summary>
    /// Number of water deaths inside one window that brings the death screen back; compared against
    /// the int counter below.
    /// </summary>
    public float _closeDeathsMaxCount = 3f;
    /// <summary>
    /// Water deaths counted since _timeOfDeath. It is reset to 0 when the death screen is scheduled
    /// again or a death outside the window starts a new one.
    /// </summary>
    private int _closeDeathsCount;

    private TutorialQteTrackController _qteTrackController;
    private TutorialItemSequenceQteTrackController _itemSequenceQteTrackController;

    /// <summary>
    /// Set when item-sequence screen 5 opens and cleared on any death, so outside readers of
    /// ItemSequenceScreen5Shown see whether that screen was reached in the current run.
    /// </summary>
    private bool _itemSequenceScreen5Shown;

    /// <summary>
    /// True while a tutorial stage is running. It is set when the basic or item-sequence stage
    /// starts and cleared on their success screens and the final screen.
    /// </summary>
    private bool _isTutorialPlaying;

    public static TutorialManager Instance
    {
        get
        {
            // If no instance exists yet, a new GameObject gets the component. Its Start then runs
            // on a later frame and does the save loading and screen wiring.
            if (_instance == null)
            {
                GameObject gameObject = new GameObject("GameManager");
                _instance = gameObject.AddComponent<TutorialManager>();
            }

            return _instance;
        }
    }

    public bool IsBasicTutorialFinished { get { return _isBasicTutorialFinished; } }
    public bool IsTutorialPlaying { get { return _isTutorialPlaying; } }
    public bool IsItemSequenceTutorialFinished { get { return _isItemSequenceTutorialFinished; } }
    public bool IsItemSequenceGuidedTutorialFinished { get { return _isItemSequenceGuidedTutorialFinished; } }
    public bool IsItemSequenceTutorialStarted { get { return _isItemSequenceTutorialStarted; } }
    public bool IsFinalTutorialFinished { get { return _isFinalTutorialFinished; } }
    public bool IsDeathTutorialFinished { get { return _isDeathTutorialFinished; } }

    public GameObject QteTrackPrefab { get { return _qteTrackPrefab; } }
    public GameObject ItemSequenceQteTrackPrefab { get { return _itemSequenceQteTrackPrefab; } }

    public TutorialQteTrackController QteTrackController { get { return _qteTrackController; } set { _qteTrackController = value; } }
    public TutorialItemSequenceQteTrackController ItemSequenceQteTrackController { get { return _itemSequenceQteTrackController; } set { _itemSequenceQteTrackController = value; } }
    public bool ItemSequenceScreen5Shown { get { return _itemSequenceScreen5Shown; } }
    public TutorialData Data { get { return _data; } }

    /// <summary>
    /// Public switch for the same gate the Skip methods check. Setting it to false makes pending
    /// clicks and timed skips do nothing.
    /// </summary>
    public void Interactive(bool isInteractive)
    {
        _isInteractive = isInteractive;
    }

    void Start()
    {
        // Keeps the manager across scene loads. Scene objects such as the surfer do not survive,
        // which is why Update looks them up again.
        DontDestroyOnLoad(this.gameObject);

        //Check if instance already exists
        if (_instance == null)
        {
            //if not, set instance to this
            _instance = this;
        }
        //If instance already exists and it's not this:
        else if (_instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a TutorialManager.
            Destroy(gameObject);
            return;
        }

        // Screens and the surfer must be found before any Show method runs. The saved flags are
        // then copied in so a restarted app resumes at the right stage.
        LoadMissingData();

        _isBasicTutorialFinished = GameManager.Instance.GoSurfSave.IsBasicTutorialFinished;
        _isItemSequenceTutorialStarted = GameManager.Instance.GoSurfSave.IsItemSequenceTutorialStarted;
        _isItemSequenceTutorialFinished = GameManager.Instance.GoSurfSave.IsItemSequenceTutorialFinished;
        _isItemSequenceGuidedTutorialFinished = GameManager.Instance.GoSurfSave.IsItemSequenceGuidedTutorialFinished;
        _isFinalTutorialFinished = GameManager.Instance.GoSurfSave.IsFinalTutorialFinished;
        _isDeathTutorialFinished = GameManager.Instance.GoSurfSave.IsDeathTutorialFinished;

        _isTutorialPlaying = false;

        _isInteractive = false;
    }

    /// <summary>
    /// Clears every tutorial stage in both the fields and the save. The ResetBasicTutorial and
    /// ResetItemSequenceTutorial variants below touch only their own subsets.
    /// </summary>
    public void Reset()
    {
        _isBasicTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsBasicTutorialFinished = false;
        _isItemSequenceTutorialStarted = false;
        GameManager.Instance.GoSurfSave.IsItemSequenceTutorialStarted = false;
        _isItemSequenceTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsItemSequenceTutorialFinished = false;
        _isItemSequenceGuidedTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsItemSequenceGuidedTutorialFinished = false;
        _isFinalTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsFinalTutorialFinished = false;
        _isDeathTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsDeathTutorialFinished = false;
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Restarts from the basic stage: clears basic, item-started and final. The item-sequence
    /// finished flags are kept, so ShowBasicScreen7 can mark the final stage done right away if the
    /// guided item sequence was already completed.
    /// </summary>
    public void ResetBasicTutorial()
    {
        _isBasicTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsBasicTutorialFinished = false;
        _isItemSequenceTutorialStarted = false;
        GameManager.Instance.GoSurfSave.IsItemSequenceTutorialStarted = false;
        _isFinalTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsFinalTutorialFinished = false;
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Puts the player back at the start of the item sequence. The started flag is set to true,
    /// while both item-sequence finished flags and the final flag are cleared; basic and death
    /// progress stay.
    /// </summary>
    public void ResetItemSequenceTutorial()
    {
        _isItemSequenceTutorialStarted = true;
        GameManager.Instance.GoSurfSave.IsItemSequenceTutorialStarted = true;
        _isItemSequenceTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsItemSequenceTutorialFinished = false;
        _isItemSequenceGuidedTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsItemSequenceGuidedTutorialFinished = false;
        _isFinalTutorialFinished = false;
        GameManager.Instance.GoSurfSave.IsFinalTutorialFinished = false;
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Marks every stage finished and the item sequence as not started, then saves. SkipConfirmYes
    /// uses this to take the player out of the tutorial for good.
    /// </summary>
    public void CheatEndTutorial()
    {
        _isBasicTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsBasicTutorialFinished = true;
        _isItemSequenceTutorialStarted = false;
        GameManager.Instance.GoSurfSave.IsItemSequenceTutorialStarted = false;
        _isItemSequenceTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsItemSequenceTutorialFinished = true;
        _isItemSequenceGuidedTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsItemSequenceGuidedTutorialFinished = true;
        _isFinalTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsFinalTutorialFinished = true;
        _isDeathTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsDeathTutorialFinished = true;
        GameManager.Instance.SaveGame();
    }

    public void SetItemSequenceGuidedTutorialFinished()
    {
        _isItemSequenceGuidedTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsItemSequenceGuidedTutorialFinished = true;
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Does nothing once the basic stage is saved as finished. Otherwise it starts the surfer's run
    /// and shows screen 2, which then closes itself after 5 seconds.
    /// </summary>
    public void StartTutorial()
    {
        if (!_isBasicTutorialFinished)
        {
            _isTutorialPlaying = true;
            _isInteractive = true;
            _surfer.StartGame();
            ShowBasicScreen2();
        }
    }

    void Update()
    {
        // Unity reports destroyed objects as null. After a scene load the old surfer is gone, so
        // the surfer and the screens are found again in the new scene, by the kept instance only:
        // a reload's duplicate gets one Update before its Destroy takes effect.
        if (_surfer == null && _instance == this)
        {
            LoadMissingData();
        }
    }

    private void LoadMissingData()
    {
        // Finds the surfer by the exact object name "Surfer" and takes the first TutorialData in
        // the scene. Either lookup failing throws here, before any listener is added.
        _surfer = GameObject.Find("Surfer").GetComponent<SurferController>();
        _data = FindObjectOfType<TutorialData>();
        Debug.Log(_data);

        // Each typed screen's first child Button closes that screen through its Skip method.
        // Screens with no entry here, such as basic 2, 5 and 7 or item 1, 10 and 11, close only
        // through timed Invoke calls.
        _data._basicScreen1.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipBasicScreen1(_data._basicScreen1); });
        _data._basicScreen3.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipBasicScreen3(_data._basicScreen3); });
        _data._basicScreen6.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipBasicScreen6(_data._basicScreen6); });
        _data._basicScreenFinal.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipBasicScreenFinal(); });
        _data._deathScreen.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipDeathScreen(); });
        _data._obstacleScreen.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipObstacleScreen(); });
        _data._itemSequenceScreen2.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipItemSequenceScreen2(_data._itemSequenceScreen2); });
        _data._itemSequenceScreen3.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipItemSequenceScreen3(_data._itemSequenceScreen3); });
        _data._itemSequenceScreen4.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipItemSequenceScreen4(_data._itemSequenceScreen4); });
        _data._itemSequenceScreen5.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipItemSequenceScreen5(_data._itemSequenceScreen5); });
        _data._itemSequenceScreen6.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipItemSequenceScreen6(_data._itemSequenceScreen6); });
        _data._itemSequenceScreen7.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipItemSequenceScreen7(_data._itemSequenceScreen7); });
        _data._itemSequenceScreen8.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipItemSequenceScreen8(_data._itemSequenceScreen8); });
        _data._itemSequenceScreen9.GetComponentInChildren<Button>().onClick.AddListener(() => { SkipItemSequenceScreen9(_data._itemSequenceScreen9); });

        _data._skipButton.onClick.AddListener(() => { SkipTutorial(); });
        _data._skipConfirmYes.onClick.AddListener(() => { SkipConfirmYes(); });
        _data._skipConfirmNo.onClick.AddListener(() => { SkipConfirmNo(); });
    }

    // - - - - - - - - - - - - Tutorial - - - - - - - - - - - -
    private void SetInteractive()
    {
        _isInteractive = true;
    }

    private void ShowSkipButton()
    {
        if (!_data._skipButton.IsActive())
        {
            _data._skipButton.gameObject.SetActive(true);
        }
    }

    public void HideSkipButton()
    {
        _data._skipButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Two-tap rule for typed screens. If the typewriter is still running, the call reveals the
    /// rest of the text and returns false, so the first tap finishes the text and only a second tap
    /// closes the screen.
    /// </summary>
    private bool CheckTyping(GameObject screenTuto)
    {
        TypeWriterText typeText = screenTuto.GetComponent<TypeWriterText>();

        if (typeText.EndTyping)
        {
            return true;
        }
        else
        {
            typeText.SkippingType();
            return false;
        }
    }

    // Basic Tutorial 1
    public void ShowBasicScreen1()
    {
        // This is the only Show method that can run before Start or Update has loaded the scene
        // data, so it loads it here.
        if (_data == null)
        {
            LoadMissingData();
        }

        Debug.Log(_data._basicScreen1);
        _data._basicScreen1.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    void SkipBasicScreen1(GameObject screenTuto)
    {
        // CheckTyping is evaluated first, so a tap during the 0.2-second lockout still completes
        // the typing even though it cannot close the screen.
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._basicScreen1.SetActive(false);
            _isInteractive = false;
            StartTutorial();
        }
    }

    // Basic Tutorial 2
    public void ShowBasicScreen2()
    {
        _data._basicScreen2.SetActive(true);
        SoundManager.Instance.TutorialAiInteraction();
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        // Screen 2 has no button. It closes itself after 5 seconds of scaled time and then opens
        // screen 3 after another 0.2 seconds.
        Invoke("SkipBasicScreen2", 5f);
        ShowSkipButton();
    }

    void SkipBasicScreen2()
    {
        if (_isInteractive)
        {
            _data._basicScreen2.SetActive(false);
            _isInteractive = false;
            Invoke("ShowBasicScreen3", 0.2f);

            AnalyticManager.Instance.Track("T1_step1");
        }
    }

    // Basic Tutorial 3
    public void ShowBasicScreen3()
    {
        _data._basicScreen3.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    void SkipBasicScreen3(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._basicScreen3.SetActive(false);
            _isInteractive = false;
            // Closing screen 3 hands over to the surfer. After this flag is raised, the next
            // screen of the basic stage, 4b or 5, has to be opened by a caller outside this chain.
            _surfer.ReadyForQTE = true;

            AnalyticManager.Instance.Track("T1_follow_me");
        }
    }

    // Basic Tutorial 4b (Success)
    public void ShowBasicScreen4b()
    {
        _data._basicScreen4b.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        // Closes itself after 5 seconds. The hide does not open another screen, so what comes next
        // is left to the caller.
        Invoke("SkipBasicScreen4b", 5f);
        ShowSkipButton();

        AnalyticManager.Instance.Track("T1_remember");
    }

    void SkipBasicScreen4b()
    {
        if (_isInteractive)
        {
            _data._basicScreen4b.SetActive(false);
            _isInteractive = false;
        }
    }

    // Basic Tutorial 5
    public void ShowBasicScreen5()
    {
        _data._basicScreen5.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        // Closes after 3 seconds, then screen 6 follows 0.2 seconds later.
        Invoke("SkipBasicScreen5", 3f);
        ShowSkipButton();

        SoundManager.Instance.PlayOneShot(_perfectSound);
        _surfer.Cheer();

        AnalyticManager.Instance.Track("T1_perfect10");
    }

    void SkipBasicScreen5()
    {
        if (_isInteractive)
        {
            _data._basicScreen5.SetActive(false);
            _isInteractive = false;
            Invoke("ShowBasicScreen6", 0.2f);
        }
    }

    // Basic Tutorial 6
    public void ShowBasicScreen6()
    {
        _data._basicScreen6.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    void SkipBasicScreen6(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._basicScreen6.SetActive(false);
            _isInteractive = false;
            // The countdown starts only after the player has read and dismissed screen 6.
            EnableCountdown();
        }
    }

    /// <summary>
    /// Countdown driven by chained Invoke calls one second apart. Trace from t=0: "3" at 0, "2" at
    /// 1, "1" at 2, GO at 3 with player control enabled, text hidden at 4, and screen 7 at 9
    /// seconds. Each step plays the count sound only when one is assigned.
    /// </summary>
    public void EnableCountdown()
    {
        GameManager.Instance.CurrentSurfer._uiController.IsIngameMsgShowing = true;
        _data._goText.gameObject.SetActive(true);
        _data._goText.text = "3";
        Invoke("Set2", 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void Set2()
    {
        _data._goText.text = "2";
        Invoke("Set1", 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void Set1()
    {
        _data._goText.text = "1";
        Invoke("SetGo", 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void SetGo()
    {
        // GO is drawn at font size 150, and no step shown here sets the size back for the next
        // countdown.
        _data._goText.fontSize = 150;
        // Reads the localized GO text from I2 Localization by its term name, so the text follows
        // the current language.
        _data._goText.text = ScriptLocalization.Get("HUDCountingDownGO");
        _surfer.ReadyForPlayerControl = true;
        Invoke("DisableGo", 1f);
        if (_goSound != null)
        {
            SoundManager.Instance.PlayOneShot(_goSound);
        }
        AnalyticManager.Instance.Track("T1_go");
    }

    public void DisableGo()
    {
        _data._goText.gameObject.SetActive(false);
        SoundManager.Instance.TutorialPlayerInteraction();
        // Gives the player 5 seconds of free control before the success screen.
        Invoke("ShowBasicScreen7", 5f);
    }

    // Basic Tutoral 7
    public void ShowBasicScreen7()
    {
        _data._basicScreen7.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);

        // Reaching screen 7 is what completes the basic stage. It is saved at once, before the
        // player closes the screen.
        _isBasicTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsBasicTutorialFinished = true;
        GameManager.Instance.SaveGame();
        AnalyticManager.Instance.Track("BASIC_TUTORIAL_FINISHED");
        // A player who finished the guided item sequence earlier and replays the basic stage also
        // completes the final stage here, without seeing the final screen.
        if (_isItemSequenceGuidedTutorialFinished)
        {
            _isFinalTutorialFinished = true;
            GameManager.Instance.GoSurfSave.IsFinalTutorialFinished = true;
            GameManager.Instance.SaveGame();
            AnalyticManager.Instance.Track("FINAL_TUTORIAL_FINISHED");
        }

        Invoke("SkipBasicScreen7", 5f);
        ShowSkipButton();

        AnalyticManager.Instance.Track("T1_success");

        // The stage counts as no longer playing as soon as the success screen opens, while that
        // screen is still closing itself on a 5-second timer.
        _isTutorialPlaying = false;
    }

    void SkipBasicScreen7()
    {
        if (_isInteractive)
        {
            _data._basicScreen7.SetActive(false);
            _isInteractive = false;

            // On close, the skip button goes away and the normal HUD is turned back on and
            // animated in.
            _data._skipButton.gameObject.SetActive(false);
            _surfer._uiController._hudController.gameObject.SetActive(true);
            _surfer._uiController._hudController.gameObject.GetComponent<ScreenTransitionAnimator>().EnableScreen();
        }
    }

    // Basic Tutorial Final
    public void ShowBasicScreenFinal()
    {
        _data._basicScreenFinal.SetActive(true);
        // Cancels every pending Invoke step, such as timed screen closes or countdown steps, so
        // none of them fires into the paused unlock screen. A timeScale of 0 then freezes
        // gameplay.
        CancelInvoke();
        Time.timeScale = 0f;
        Invoker.InvokeDelayed(SetInteractive, 0.2f);

        _isFinalTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsFinalTutorialFinished = true;
        GameManager.Instance.SaveGame();
        AnalyticManager.Instance.Track("FINAL_TUTORIAL_FINISHED");
        SoundManager.Instance.PlayOneShot(_unlockSound);

        AnalyticManager.Instance.Track("T1_unlock1");

        _isTutorialPlaying = false;
    }

    /// <summary>
    /// Bound straight to the final screen's button and not gated by _isInteractive, so the first
    /// click always resumes time and restarts.
    /// </summary>
    public void SkipBasicScreenFinal()
    {
        Time.timeScale = 1f;
        // If the guided item sequence has not been done, the restart continues into it: the
        // started flag is saved so the next run can begin that stage.
        if (!_isItemSequenceGuidedTutorialFinished)
        {
            _isItemSequenceTutorialStarted = true;
            GameManager.Instance.GoSurfSave.IsItemSequenceTutorialStarted = true;
            GameManager.Instance.SaveGame();
            AnalyticManager.Instance.Track("ITEM_SEQUENCE_TUTORIAL_STARTED");

            _isTutorialPlaying = true;
        }
        RestartGame();
    }

    private void RestartGame()
    {
        _surfer._uiController.RestartGame();
    }

    /// <summary>
    /// Pauses the game with the water-death help screen. Any pending Invoke steps are dropped first
    /// so timed screens do not fire while it is up.
    /// </summary>
    public void ShowDeathScreen()
    {
        CancelInvoke();
        _data._deathScreen.SetActive(true);
        Time.timeScale = 0f;
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
    }

    public void ShowObstacleDeathScreen()
    {
        CancelInvoke();
        _data._obstacleScreen.SetActive(true);
        Time.timeScale = 0f;
        Invoker.InvokeDelayed(SetInteractive, 0.2f);

        // The obstacle help is recorded as seen the moment it is shown, so OnObstacleDeath never
        // schedules it again.
        GameManager.Instance.GoSurfSave.IsDeathTutorialByObstacleFinished = true;
        GameManager.Instance.SaveGame();
    }

    void SkipDeathScreen()
    {
        if (_isInteractive)
        {
            _data._deathScreen.SetActive(false);
            Time.timeScale = 1f;
            _isInteractive = false;

            // Deaths during the basic stage do not complete the death tutorial, so the screen
            // returns on every water death until the basic stage is finished.
            if (IsBasicTutorialFinished)
            {
                _isDeathTutorialFinished = true;
                GameManager.Instance.GoSurfSave.IsDeathTutorialFinished = true;
                GameManager.Instance.SaveGame();
                AnalyticManager.Instance.Track("DEATH_TUTORIAL_FINISHED");
            }
        }
    }

    void SkipObstacleScreen()
    {
        if (_isInteractive)
        {
            _data._obstacleScreen.SetActive(false);
            Time.timeScale = 1f;
            _isInteractive = false;
        }
    }

    // - - - - - - - - - - - - Item Sequence - - - - - - - - - - - -

    public void StartItemSequenceTutorial()
    {
        // The gate is closed first so a click left over from before cannot close screen 1 early.
        // Screen 1 then closes itself after 5 seconds.
        _isInteractive = false;
        _isTutorialPlaying = true;

        _data._itemSequenceScreen1.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        AnalyticManager.Instance.Track("ITEM_SEQUENCE_TUTORIAL_STARTED");
        Invoke("SkipItemSequenceScreen1", 5f);
        ShowSkipButton();
    }

    // Item Sequence 1
    public void SkipItemSequenceScreen1()
    {
        if (_isInteractive)
        {
            _data._itemSequenceScreen1.SetActive(false);
            _isInteractive = false;
            SoundManager.Instance.TutorialAiInteraction();
            Invoke("ShowItemSequenceScreen2", 0.2f);
        }
    }

    // Item Sequence 2
    public void ShowItemSequenceScreen2()
    {
        _data._itemSequenceScreen2.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    public void SkipItemSequenceScreen2(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._itemSequenceScreen2.SetActive(false);
            _isInteractive = false;
            Invoke("ShowItemSequenceScreen3", 0.2f);
        }
    }

    // Item Sequence 3
    public void ShowItemSequenceScreen3()
    {
        _data._itemSequenceScreen3.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    public void SkipItemSequenceScreen3(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._itemSequenceScreen3.SetActive(false);
            _isInteractive = false;
            Invoke("ShowItemSequenceScreen4", 0.2f);
        }
    }

    // Item Sequence 4
    public void ShowItemSequenceScreen4()
    {
        _data._itemSequenceScreen4.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    public void SkipItemSequenceScreen4(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._itemSequenceScreen4.SetActive(false);
            _isInteractive = false;

            // Closing screen 4 hands over to the surfer's quick-time event. Screen 5 then has to
            // be opened by the caller once that event reaches it.
            _surfer.ReadyForQTE = true;
        }
    }

    // Item Sequence 5
    public void ShowItemSequenceScreen5()
    {
        _data._itemSequenceScreen5.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        _itemSequenceScreen5Shown = true;

        ShowSkipButton();
    }

    public void SkipItemSequenceScreen5(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._itemSequenceScreen5.SetActive(false);
            _isInteractive = false;
            Invoke("ShowItemSequenceScreen6", 0.2f);
        }
    }

    // Item Sequence 6
    public void ShowItemSequenceScreen6()
    {
        _data._itemSequenceScreen6.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    public void SkipItemSequenceScreen6(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._itemSequenceScreen6.SetActive(false);
            _isInteractive = false;
            // The surfer starts its automatic jumping run here. Screen 7 comes from outside this
            // chain afterward.
            _surfer.ReadyForJumpingAutoSurf = true;

            AnalyticManager.Instance.Track("T2_step1");
        }
    }

    // Item Sequence 7
    public void ShowItemSequenceScreen7()
    {
        _data._itemSequenceScreen7.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    public void SkipItemSequenceScreen7(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._itemSequenceScreen7.SetActive(false);
            _isInteractive = false;
            // Lets the surfer spawn the tutorial obstacle. Screen 8 is expected from the caller
            // after that.
            _surfer.ReadyToSpawnObstacle = true;
        }
    }

    // Item Sequence 8
    public void ShowItemSequenceScreen8()
    {
        _data._itemSequenceScreen8.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();
    }

    public void SkipItemSequenceScreen8(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._itemSequenceScreen8.SetActive(false);
            _isInteractive = false;
            Invoke("ShowItemSequenceScreen9", 0.2f);
        }
    }

    // Item Sequence 9
    public void ShowItemSequenceScreen9()
    {
        _data._itemSequenceScreen9.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        ShowSkipButton();

        // The guided part of the item sequence counts as finished as soon as screen 9 opens,
        // before the player's own attempt in the countdown that follows.
        _isItemSequenceGuidedTutorialFinished = true;
        GameManager.Instance.GoSurfSave.IsItemSequenceGuidedTutorialFinished = true;
        GameManager.Instance.SaveGame();
        AnalyticManager.Instance.Track("ITEM_SEQUENCE_GUIDED_TUTORIAL_FINISHED");
    }

    public void SkipItemSequenceScreen9(GameObject screenTuto)
    {
        if (CheckTyping(screenTuto) && _isInteractive)
        {
            _data._itemSequenceScreen9.SetActive(false);
            _isInteractive = false;

            Invoke("EnableItemSequenceCountdown", 0.2f);
        }
    }

    /// <summary>
    /// Same one-second chain as EnableCountdown, but it ends in DisableItemSequenceGo. From t=0, GO
    /// comes at 3 seconds and the power-ups spawn at 4.
    /// </summary>
    public void EnableItemSequenceCountdown()
    {
        GameManager.Instance.CurrentSurfer._uiController.IsIngameMsgShowing = true;
        _data._goText.gameObject.SetActive(true);
        _data._goText.text = "3";
        Invoke("SetItemSequence2", 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void SetItemSequence2()
    {
        _data._goText.text = "2";
        Invoke("SetItemSequence1", 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void SetItemSequence1()
    {
        _data._goText.text = "1";
        Invoke("SetItemSequenceGo", 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void SetItemSequenceGo()
    {
        _data._goText.fontSize = 150;
        _data._goText.text = ScriptLocalization.Get("HUDCountingDownGO");
        _surfer.ReadyForPlayerControl = true;
        Invoke("DisableItemSequenceGo", 1f);
        if (_goSound != null)
        {
            SoundManager.Instance.PlayOneShot(_goSound);
        }
        AnalyticManager.Instance.Track("T2_go");
    }

    public void DisableItemSequenceGo()
    {
        _data._goText.gameObject.SetActive(false);
        SoundManager.Instance.TutorialPlayerInteraction();

        // ItemSequenceQteTrackController must have been assigned through its property before this
        // point; power-ups spawn around the surfer's current position.
        ItemSequenceQteTrackController.SpawnPlayerControlledPowersUps(_surfer.transform.position);
        _surfer.IsSecondTrickActivation = true;
    }

    // Item Sequence 10
    public void ShowItemSequenceScreen10()
    {
        _data._itemSequenceScreen10.SetActive(true);
        _surfer.Cheer();
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        // Closes after 3 seconds. Closing it is what saves the item sequence as finished and
        // clears its started flag.
        Invoke("SkipItemSequenceScreen10", 3f);
    }

    public void SkipItemSequenceScreen10()
    {
        if (_isInteractive)
        {
            _data._itemSequenceScreen10.SetActive(false);
            _isInteractive = false;

            _isItemSequenceTutorialFinished = true;
            GameManager.Instance.GoSurfSave.IsItemSequenceTutorialFinished = true;

            _isItemSequenceTutorialStarted = false;
            GameManager.Instance.GoSurfSave.IsItemSequenceTutorialStarted = false;
            GameManager.Instance.SaveGame();

            Invoke("ShowItemSequenceScreen11", 0.2f);

            AnalyticManager.Instance.Track("T2_perfect10");
        }
    }

    // Item Sequence 11
    public void ShowItemSequenceScreen11()
    {
        _data._itemSequenceScreen11.SetActive(true);
        Invoker.InvokeDelayed(SetInteractive, 0.2f);
        // Closes itself after 5 seconds and brings back the HUD, just as screen 7 of the basic
        // stage does.
        Invoke("SkipItemSequenceScreen11", 5f);

        _isTutorialPlaying = false;
    }

    public void SkipItemSequenceScreen11()
    {
        if (_isInteractive)
        {
            _data._itemSequenceScreen11.SetActive(false);
            _isInteractive = false;

            _data._skipButton.gameObject.SetActive(false);
            _surfer._uiController._hudController.gameObject.SetActive(true);
            _surfer._uiController._hudController.gameObject.GetComponent<ScreenTransitionAnimator>().EnableScreen();
        }
    }

    /// <summary>
    /// Pauses the game and asks for confirmation. The tutorial stays paused until one of the two
    /// confirmation buttons is used.
    /// </summary>
    public void SkipTutorial()
    {
        Time.timeScale = 0f;
        _data._skipConfirmScreen.SetActive(true);
    }

    /// <summary>
    /// Confirming marks every stage finished, drops all pending Invoke steps so no screen appears
    /// later, and sends the player to the main menu.
    /// </summary>
    public void SkipConfirmYes()
    {
        CheatEndTutorial();
        CancelInvoke();
        AnalyticManager.Instance.Track("Skip_tutorial");
        _surfer._uiController.RestartGameToMainMenu();
    }

    public void SkipConfirmNo()
    {
        _data._skipConfirmScreen.SetActive(false);
        // Declining resumes play through a countdown instead of unpausing at once.
        EnableSkipCountdown();
    }

    /// <summary>
    /// MonoBehaviour.Invoke counts scaled time, which does not advance while timeScale is 0, so
    /// this countdown steps through Invoker.InvokeDelayed. Time resumes only in DisableSkipGo, 4
    /// seconds after "3" is shown. Unlike the stage countdowns, it does not change the surfer's
    /// control flags.
    /// </summary>
    public void EnableSkipCountdown()
    {
        GameManager.Instance.CurrentSurfer._uiController.IsIngameMsgShowing = true;
        _data._goText.gameObject.SetActive(true);
        _data._goText.text = "3";
        Invoker.InvokeDelayed(SetSkip2, 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void SetSkip2()
    {
        _data._goText.text = "2";
        Invoker.InvokeDelayed(SetSkip1, 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void SetSkip1()
    {
        _data._goText.text = "1";
        Invoker.InvokeDelayed(SetSkipGo, 1f);
        if (_countSound != null)
        {
            SoundManager.Instance.PlayOneShot(_countSound);
        }
    }

    public void SetSkipGo()
    {
        _data._goText.fontSize = 150;
        _data._goText.text = ScriptLocalization.Get("HUDCountingDownGO");
        Invoker.InvokeDelayed(DisableSkipGo, 1f);
        if (_goSound != null)
        {
            SoundManager.Instance.PlayOneShot(_goSound);
        }
    }

    public void DisableSkipGo()
    {
        _data._goText.gameObject.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Clears the screen-5 flag for the next run; pending Invoke steps are left in place.
    /// </summary>
    public void OnDeath()
    {
        StopAllCoroutines();
        _itemSequenceScreen5Shown = false;
    }

    public void OnWaterDeath()
    {
        // Deaths during a challenge never show tutorial help and do not touch the death counters.
        if (GameManager.Instance.IsPerformingChallenge)
        {
            return;
        }

        _itemSequenceScreen5Shown = false;
        StopAllCoroutines();

        // Until the death tutorial is done, every water death brings the help screen up 1.8
        // seconds later.
        if (!_isDeathTutorialFinished)
        {
            Invoke("ShowDeathScreen", 1.8f);
            _timeOfDeath = Time.time;
        }
        else
        {
            // After that, the help returns only for repeated deaths, with the window measured from
            // _timeOfDeath rather than from the previous death. With the defaults 30 and 3:
            // reference at t=100, deaths at 110, 120 and 125 count to 3, so the screen is
            // scheduled, the reference moves to 125 and the count resets to 0.
            if (Time.time - _timeOfDeath < _closeDeathsTime)
            {
                _closeDeathsCount++;
                if (_closeDeathsCount >= _closeDeathsMaxCount)
                {
                    Invoke("ShowDeathScreen", 1.8f);
                    _timeOfDeath = Time.time;
                    _closeDeathsCount = 0;
                }
            }
            else
            {
                // A death outside the window starts a new window from now, with the count back at 0.
                _timeOfDeath = Time.time;
                _closeDeathsCount = 0;
            }
        }
    }

    public void OnObstacleDeath()
    {
        // The obstacle help is shown once, 1.8 seconds after the crash, and never during a
        // challenge.
        if (!GameManager.Instance.GoSurfSave.IsDeathTutorialByObstacleFinished && !GameManager.Instance.IsPerformingChallenge)
        {
            Invoke("ShowObstacleDeathScreen", 1.8f);
        }
    }

    /// <summary>
    /// Lets other code drop every pending Invoke on this manager, such as timed screen closes,
    /// countdown steps or a scheduled death screen.
    /// </summary>
    public void CancelInvokes()
    {
        CancelInvoke();
    }
}
