/*
 * Drives the player's surfer: it turns held presses, taps and swipes into lift forces, bonus
 * tricks and tutorial events, and it moves the character forward by hand each LateUpdate at a
 * speed worked out relative to a chasing breaking wave. Awake caches scene objects and parks the
 * surfer in a paddling pre-game with gravity and the board collider off. StartGame sets _preGame,
 * LateUpdate slides the root into place, and OnPregameEnded schedules ReactivateGravity, which
 * sets _preGameEnded, the flag that gates distance tracking, lift and most speed rules. Each bonus
 * trick needs CurrentBonus to match, bumps lifetime and per-mission counters and clears
 * CurrentBonusCount. FixedUpdate checks those counters against missions, and every death method
 * ends in CheckScoreUponDeath, which leads to a continue offer or to DeathConfirm.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurferController : MonoBehaviour
{
    // Script to control Surfer Character.
    // Receives input and translate it to character actions.
    //

    /// Delegates

    public delegate void PipeDelegate();


    // Parameters

    [HideInInspector]
    public UIController _uiController;

    /// <summary>
    /// Compared against PowerupCount missions in CheckMissionCompletion and zeroed by
    /// OnLevelWasLoaded on runs that are not the first.
    /// </summary>
    [HideInInspector]
    public int _powerupCount;

    // Object graphic components:
    public Transform _modelTransform;
    /// <summary>
    /// Instantiated in OnPregameEnded at the surfer's x plus the stored longest run, at y 0, once
    /// both late tutorials are finished.
    /// </summary>
    public GameObject _highScoreMarkerPrefab;
    /// <summary>
    /// Placed at the surfer's x plus the last death position, but only when that position is
    /// positive and differs from the longest run, so it never sits on top of the high score marker.
    /// </summary>
    public GameObject _deathMarkerPrefab;
    /// <summary>
    /// Placed ahead of the surfer by the challenge opponent's score when a challenge is being
    /// played by someone other than its creator.
    /// </summary>
    public GameObject _multiplayerHeadMarkerPrefab;
    /// <summary>
    /// Source of the Animator component cached into _animator in Awake.
    /// </summary>
    public GameObject _animatorObject;
    /// <summary>
    /// Played once through this object's AudioSource by ActivateGodMode; DisableGodMode stops that
    /// whole AudioSource.
    /// </summary>
    public AudioClip _invincibleAudioClip;
    public GameObject _coinParticles;
    /// <summary>
    /// Instantiated by SpawnInvincibleFeedback and parented to the surfer, so it follows the
    /// character.
    /// </summary>
    public GameObject _invincibleFeedbackPrefab;

    // Animator objects;
    public Animator _spriteAnimator;
    /// <summary>
    /// Gets the same trick and death triggers as _spriteAnimator, plus its own "Init" trigger at
    /// game start outside shark mode.
    /// </summary>
    public Animator _boardAnimator;
    /// <summary>
    /// Receives the Rigidbody's vertical speed as the "VerticalSpeed" float on every fixed step
    /// while alive.
    /// </summary>
    public Animator _spriteRotator;

    // Physics movement parameters
    public float _forwardSpeed = 5.0f;
    /// <summary>
    /// Scales the absolute vertical velocity taken off the forward speed during pipe brake and
    /// boost; with the default 0.5 a vertical speed of 4 costs 2 units of forward speed.
    /// </summary>
    public float _forwardSpeedMultiplier = 0.5f;
    /// <summary>
    /// Upward force added on each fixed step while the button is held; OnEnterPipeMode swaps in
    /// _pipeBrakeLiftForce and the end of the pipe brake restores it from _originalLiftForce.
    /// </summary>
    public float _liftForce = 75f;
    /// <summary>
    /// Used in place of _liftForce when the save has inverted controls, so a held press pushes the
    /// surfer down instead of up.
    /// </summary>
    public float _invertedLiftForce = -35f;
    /// <summary>
    /// Written to Physics.gravity, which is global, so every Rigidbody in the scene feels the
    /// change, not only the surfer.
    /// </summary>
    public Vector3 _originalGravity = new Vector3(0, -13, 0);
    /// <summary>
    /// Gravity mirror for inverted controls, chosen in Start, SetGravity and SetInvertedGravity.
    /// </summary>
    public Vector3 _originalInvertedGravity = new Vector3(0, 13, 0);
    /// <summary>
    /// FixedUpdate sets the model's y rotation to minus this times the vertical velocity; a
    /// vertical speed of 3 gives -15 degrees.
    /// </summary>
    public float _rotationModifier = 5.0f;
    /// <summary>
    /// Subtracted from forward speed during pipe brake or boost when the last press came within 0.4
    /// s of the one before it.
    /// </summary>
    public float _tapMashingBrake = 1f;
    /// <summary>
    /// Base of the exponential distance tax: (1 + factor) raised to the clamped gap, so with 0.15
    /// and the 20 maximum the tax is about 16.4.
    /// </summary>
    public float _waveDistanceDecelerationFactor = 0.15f;

    // Game Objects
    public GameObject _surferRoot;
    /// <summary>
    /// Off during the pre-game and after SurferReset, and switched on only in ReactivateGravity, so
    /// the board cannot collide while paddling in.
    /// </summary>
    public MeshCollider _surfBoardMeshCollider;
    /// <summary>
    /// Shown by ActivateGodMode and hidden by DisableGodMode.
    /// </summary>
    public GameObject _shieldObject;
    public GameObject _supermanFeedbackObject;
    public GameObject _magnetFeedbackObject;

    // Sound
    public AudioClip _deathSound1, _deathSound2, _aerialTrickSound, _cheerSound, _donutDeathSound;
    /// <summary>
    /// Both hit clips are null-checked before playing, so either can be left empty in the
    /// inspector.
    /// </summary>
    public AudioClip _invincibleHitSound;
    public AudioClip _normalHitSound;
    /// <summary>
    /// Hidden by SurferReset and shown again by ReactivateGravity outside shark mode.
    /// </summary>
    public List<ParticleSystem> _trailsList;

    // Pipe Variables
    public float _pipeBrakeAmount = 5.0f;
    /// <summary>
    /// The pipe brake values below replace lift and gravity in OnEnterPipeMode; the gravity pair is
    /// written as the y of Physics.gravity.
    /// </summary>
    public float _pipeBrakeLiftForce = 25.0f;
    public float _pipeBrakeInvertedLiftForce = -25.0f;
    public float _pipeBrakeGravity = -11.0f;
    public float _pipeBrakeInvertedGravity = 11.0f;

    /// <summary>
    /// The pipe brake ends once the surfer is this close to or behind the breaking wave along x.
    /// </summary>
    public float _pipeBrakeStopDistance = 5.0f;
    /// <summary>
    /// Added to forward speed after a pipe exit until the gap to the wave reaches
    /// _pipeBoostStopDistance.
    /// </summary>
    public float _pipeBoostAmount = 5.0f;
    /// <summary>
    /// Start overwrites this with the gap the surfer starts with, so the boost runs until that
    /// starting lead is regained.
    /// </summary>
    public float _pipeBoostStopDistance = 20.0f;
    /// <summary>
    /// Base duration; the PipeTime property adds 5 per upgrade level.
    /// </summary>
    public float _pipeTime = 10.0f;

    // Invincibility
    public float _invincibleTime = 10.0f;

    // Cutback
    public float _cutbackTime = 10.0f;

    // Backflip
    public float _backflipTime = 10.0f;

    // Superman
    public float _supermanTime = 10.0f;

    // Magnet
    public float _magneticTime = 20.0f;

    // Wave variables
    public float _largeWaveSpeedIncrement = 5.0f;

    // Lives
    public int _initialLives = 10;


    // Getters and Setters

    public bool Alive
    {
        get { return _alive; }
        set { _alive = value; }
    }

    public bool InsideWaveZone
    {
        get { return _insideWaveZone; }
        set { _insideWaveZone = value; }
    }

    public bool IsGrounded
    {
        get { return _isGrounded; }
        set { _isGrounded = value; }
    }

    public bool InsideSkyZone
    {
        get { return _insideSkyZone; }
        set { _insideSkyZone = value; }
    }

    public Rigidbody SurferRigidBody
    {
        get { return _rigidbody; }
    }

    /// <summary>
    /// Set in FixedUpdate and applied to x in LateUpdate, so the surfer moves forward by this, not
    /// by Rigidbody velocity.
    /// </summary>
    public float ForwardVelocity
    {
        get { return _forwardVelocity; }
    }

    public BonusController.BonusType CurrentBonus
    {
        get { return _currentBonus; }
        set { _currentBonus = value; }
    }

    public int CurrentBonusCount
    {
        get { return _currentBonusCount; }
        set { _currentBonusCount = value; }
    }

    public bool IsInvincible
    {
        get { return _isInvincible; }
    }

    public bool WasInPipeMode
    {
        get { return _wasInPipeMode; }
    }

    public bool IsInPipeMode
    {
        get { return _isInPipeMode; }
    }

    public bool InsidePipeZone
    {
        get { return _insidePipeZone; }
        set { _insidePipeZone = value; }
    }

    public bool PipeBrakeActive
    {
        get { return _pipeBrakeActive; }
    }

    public bool PipeBoostActive
    {
        get { return _pipeBoostActive; }
    }

    /// <summary>
    /// Whole metres from _initialPos plus any superman distance, updated only once the basic
    /// tutorial is done and the item sequence has not started.
    /// </summary>
    public int TravelledDistance
    {
        get { return _travelledDistance; }
    }

    public int LongestRun
    {
        get { return _longestRun; }
    }

    /// <summary>
    /// Snapshot of the saved longest run taken in Awake; DeathConfirm raises _longestRun but leaves
    /// this untouched, so the two can be compared after a new record.
    /// </summary>
    public int PreviousLongestRun
    {
        get { return _previousLongestRun; }
    }

    public WaveGenerator SurferWaveGenerator
    {
        get { return _waveGenerator; }
    }

    /// <summary>
    /// Each bonus timer below is its base plus 5 seconds per saved upgrade level; a base of 10 at
    /// level 2 gives 20.
    /// </summary>
    public float PipeTime
    {
        get { return _pipeTime + 5 * GameManager.Instance.GoSurfSave.PipeUpgradeLevel; }
    }

    public float CutbackTime
    {
        get { return _cutbackTime + 5 * GameManager.Instance.GoSurfSave.CutbackUpgradeLevel; }
    }

    public float BackflipTime
    {
        get { return _backflipTime + 5 * GameManager.Instance.GoSurfSave.BackflipUpgradeLevel; }
    }

    public float SupermanTime
    {
        get { return _supermanTime + 5 * GameManager.Instance.GoSurfSave.SupermanUpgradeLevel; }
    }

    public float InvincibleTime
    {
        get { return _invincibleTime + 5 * GameManager.Instance.GoSurfSave.InvincibleUpgradeLevel; }
    }

    public float MagneticTime
    {
        get { return _magneticTime + 5 * GameManager.Instance.GoSurfSave.MagneticUpgradeLevel; }
    }

    public CameraController MCameraController
    {
        get { return _mCameraController; }
    }

    public bool ShouldShowLevelUp
    {
        get { return _shouldShowLevelUp; }
        set { _shouldShowLevelUp = value; }
    }

    public bool PreGameEnded
    {
        get { return _preGameEnded; }
    }

    public int SharkAvoidCount
    {
        get { return _sharkAvoidCount; }
        set { _sharkAvoidCount = value; }
    }

    /// <summary>
    /// One entry per mission slot, indexed the same way as the group's missions;
    /// CheckMissionCompletion reads the slot matching the mission.
    /// </summary>
    public List<int> PropSpottingCount
    {
        get { return _propSpottingCount; }
        set { _propSpottingCount = value; }
    }

    public int InvincibleCollisionsCount
    {
        get { return _invincibleCollisionsCount; }
        set { _invincibleCollisionsCount = value; }
    }

    public bool IsMagnetic
    {
        get { return _isMagnetic; }
        set { _isMagnetic = value; }
    }

    /// <summary>
    /// Mission count of the current group, captured each time a mission completes.
    /// </summary>
    public int LastMissionGroupMissionAmount
    {
        get { return _lastMissionGroupMissionAmount; }
    }

    /// <summary>
    /// Per-slot trick counters filled by the Start methods for SpecialMoveCount missions; slot i
    /// belongs to mission i.
    /// </summary>
    public List<int> SpecialMoveCount
    {
        get { return _specialMoveCount; }
        set { _specialMoveCount = value; }
    }

    public int MagnetUsesCount
    {
        get { return _magnetUsesCount; }
        set { _magnetUsesCount = value; }
    }

    public int SessionValidDistance
    {
        get { return _sessionValidDistance; }
        set { _sessionValidDistance = value; }
    }

    public bool IsInCutbackMode
    {
        get { return _isInCutbackMode; }
        set { _isInCutbackMode = value; }
    }

    public bool UseCutbackSpeed
    {
        get { return _useCutbackSpeed; }
        set { _useCutbackSpeed = value; }
    }

    public bool DoingCutbackTrick
    {
        get { return _doingCutbackTrick; }
        set { _doingCutbackTrick = value; }
    }

    public bool CutbackBrake
    {
        get { return _cutbackBrake; }
        set { _cutbackBrake = value; }
    }

    public BreakingWaveController BreakingWave
    {
        get { return _breakingWave; }
    }

    public bool ReadyForQTE
    {
        get { return _readyForQTE; }
        set { _readyForQTE = value; }
    }

    public bool InsideReleaseZone
    {
        get { return _insideReleaseZone; }
        set { _insideReleaseZone = value; }
    }

    public bool InsidePressZone
    {
        get { return _insidePressZone; }
        set { _insidePressZone = value; }
    }

    public bool InsideTapZone
    {
        get { return _insideTapZone; }
        set { _insideTapZone = value; }
    }

    public bool IsInBackflipMode
    {
        get { return _isInBackflipMode; }
        set { _isInBackflipMode = value; }
    }

    public bool IsInSupermanMode
    {
        get { return _isInSupermanMode; }
        set { _isInSupermanMode = value; }
    }

    public bool inBonus
    {
        get { return _inBonus; }
        set { _inBonus = value; }
    }

    public bool AutoSurfMode
    {
        get { return _autoSurfMode; }
        set { _autoSurfMode = value; }
    }

    public bool JumpingAutoSurf
    {
        get { return _jumpingAutoSurf; }
        set { _jumpingAutoSurf = value; }
    }

    public bool ReadyForNonJumpingAutoSurf
    {
        get { return _readyForNonJumpingAutoSurf; }
        set { _readyForNonJumpingAutoSurf = value; }
    }

    public bool ReadyForJumpingAutoSurf
    {
        get { return _readyForJumpingAutoSurf; }
        set { _readyForJumpingAutoSurf = value; }
    }

    public bool ReadyToSpawnObstacle
    {
        get { return _readyToSpawnObstacle; }
        set { _readyToSpawnObstacle = value; }
    }

    public bool ShouldSpawnBonusTutorialTile
    {
        get { return _shouldSpawnBonusTutorialTile; }
        set { _shouldSpawnBonusTutorialTile = value; }
    }

    public bool ReadyForPlayerControl
    {
        get { return _readyForPlayerControl; }
        set { _readyForPlayerControl = value; }
    }

    public bool IsSecondTrickActivation
    {
        get { return _isSecondTrickActivation; }
        set { _isSecondTrickActivation = value; }
    }

    public int StartPlayerLevel
    {
        get { return _startPlayerLevel; }
    }

    public bool IsHighScore
    {
        get { return _isHighScore; }
    }

    public bool IsInSharkMode
    {
        get { return _isInSharkMode; }
    }

    /// <summary>
    /// Shark mode swaps the board renderer and foam sprites for this shark sprite.
    /// </summary>
    [Header("Shark Mode")]
    public GameObject _sharkSprite;
    public GameObject _boardRoot;
    public List<GameObject> _foamSpriteList;

    [Header("SkeletonMask")]
    public GameObject _skeletonMask;

    /// <summary>
    /// Shark hunger in the 0 to 100 range, drained each fixed step and refilled by Eat.
    /// </summary>
    public float Nutrition { get { return _nutrition; } }
    public bool HaveContinue { get { return _haveContinue; } set { _haveContinue = value; } }

    public MissionGroup mgroup
    {
        get
        {
            return _mgroup;
        }

        set
        {
            _mgroup = value;
        }
    }

    //

    #region Surfer internal variables

    private Rigidbody _rigidbody;
    private bool _alive;
    private bool _insideWaveZone;
    private bool _isGrounded;
    private bool _insideSkyZone;
    /// <summary>
    /// Origin for travelled distance; rebased in ReactivateGravity while a continue remains and
    /// when auto-surf hands control back, and shifted 25 along x by SurferReset.
    /// </summary>
    private Vector3 _initialPos;
    private int _travelledDistance;
    private int _longestRun;
    private int _previousLongestRun;
    private BonusController.BonusType _currentBonus;
    private int _currentBonusCount;
    private AudioSource _audioSource;
    private float _forwardVelocity;
    private BreakingWaveController _breakingWave;
    /// <summary>
    /// The tap time and validity are used to detect mashing in the wave zone; a press within 0.4 s
    /// of the last marks _validTap false.
    /// </summary>
    private float _lastTapTime;
    private bool _validTap;
    /// <summary>
    /// Separate tap timing for the sky-zone 360 gesture, armed by a release in the sky zone and
    /// cleared on leaving it.
    /// </summary>
    private bool _validTapFor360;
    private float _lastTapTimeFor360;
    private Animator _animator;
    private bool _isInvincible;
    private bool _isInPipeMode;
    private bool _wasInPipeMode;
    private bool _insidePipeZone;
    private bool _pipeBrakeActive;
    private bool _pipeBoostActive;
    private WaveGenerator _waveGenerator;
    /// <summary>
    /// Copies taken in Awake before pipe mode can overwrite the lift forces, used to restore them
    /// after the brake.
    /// </summary>
    private float _originalLiftForce;
    private float _originalInvertedLiftForce;
    private int _lives;
    /// <summary>
    /// _preGame is true while the paddling slide runs; _preGameEnded turns true only in
    /// ReactivateGravity and gates most gameplay.
    /// </summary>
    private bool _preGame;
    private bool _preGameEnded;
    private Vector3 _preGameRootPos;
    /// <summary>
    /// Lerp parameter for the paddling slide, grown by 0.33 per second in LateUpdate.
    /// </summary>
    private float _paddlingLerpPosition;
    private RunnerSpawnController _runnerSpawnController;
    private CameraController _mCameraController;
    private bool _shouldShowLevelUp;
    private int _sharkAvoidCount;
    private int _invincibleCollisionsCount;
    private bool _isMagnetic;
    private bool _isCurrentMissionCompleted;
    private int _lastMissionGroupMissionAmount;
    private List<int> _specialMoveCount;
    private List<int> _propSpottingCount;
    private int _magnetUsesCount;
    private int _sessionValidDistance;
    private bool _isInCutbackMode;
    private bool _useCutbackSpeed;
    private bool _doingCutbackTrick;
    /// <summary>
    /// Velocity state that Mathf.SmoothDamp carries between frames while the surfer is pulled to y
    /// 0 for the cutback.
    /// </summary>
    private float currentCutbackVerticalSpeed;
    /// <summary>
    /// Makes the centring step run DoCutbackTrick only once per cutback.
    /// </summary>
    private bool _hasCentralizedForCutback;
    private bool _cutbackBrake;
    private bool _isInBackflipMode;
    private bool _isInSupermanMode;
    /// <summary>
    /// Superman distance bookkeeping: _superManPos is the x where the current phase began, the
    /// total sums finished phases and _superManDistance adds the live phase.
    /// </summary>
    private Vector3 _superManPos;
    private int _superManDistanceTotal;
    private int _superManDistance;
    private bool _isHighScore;
    private bool _autoSurfMode;
    /// <summary>
    /// X position captured when auto-surf first runs; 0 means not yet captured.
    /// </summary>
    private float _autoSurfXOffset;
    private bool _readyForQTE;
    private bool _insideReleaseZone;
    private bool _insidePressZone;
    private bool _insideTapZone;
    private bool _jumpingAutoSurf;
    private bool _readyForJumpingAutoSurf;
    private bool _readyForNonJumpingAutoSurf;
    private bool _readyToSpawnObstacle;
    private bool _shouldSpawnBonusTutorialTile;
    private bool _isSecondTrickActivation;
    /// <summary>
    /// True while the auto-surf target y is above the current y; it picks the sign of the model
    /// tilt.
    /// </summary>
    private bool _goingUp;
    /// <summary>
    /// Chooses which of the two jumping sine forms the auto-surf path uses, decided when jumping
    /// begins.
    /// </summary>
    private bool _shouldUseJumpingXOffset;
    private bool _readyForPlayerControl;
    private int _startPlayerLevel;
    private bool _inBonus;
    private bool _haveContinue;
    private bool _isInSharkMode;
    private float _nutrition;
    /// <summary>
    /// Fractional day count for SessionDays missions, grown by fixed-step time divided by the day
    /// length.
    /// </summary>
    private float _timerCountingDays;
    private MissionGroup _mgroup;

    #endregion


    #region Unity methods

    // Use this for initialization
    void Awake()
    {
        // Setup render variables
        Application.targetFrameRate = 60;
        Time.timeScale = 1;

        // Get references of game components
        _uiController = GameObject.Find("GameUI").GetComponent<UIController>();
        _runnerSpawnController = GameObject.Find("RunnerSpawnController").GetComponent<RunnerSpawnController>();
        _breakingWave = GameObject.Find("BreakingWave").GetComponent<BreakingWaveController>();
        // Subscriptions are removed again in OnDestroy, so a reloaded scene does not keep calling
        // into a destroyed surfer.
        _breakingWave.OnExitBreakingWave += OnExitBreakingWave;
        _breakingWave.OnEnterBreakingWave += OnEnterBreakingWave;
        _audioSource = this.gameObject.GetComponent<AudioSource>();
        _mCameraController = GameObject.Find("CameraDolly").GetComponent<CameraController>();

        // Prepare components
        _lastTapTime = 0;
        _validTap = true;
        _animator = _animatorObject.GetComponent<Animator>();
        _isInvincible = false;
        _isInPipeMode = false;
        _wasInPipeMode = false;
        _insidePipeZone = false;
        _pipeBrakeActive = false;
        _pipeBoostActive = false;
        _shouldShowLevelUp = false;
        _isMagnetic = false;
        _isCurrentMissionCompleted = false;
        _isInCutbackMode = false;
        _useCutbackSpeed = false;
        _doingCutbackTrick = false;
        _hasCentralizedForCutback = false;
        _cutbackBrake = false;
        _waveGenerator = this.gameObject.GetComponent<WaveGenerator>();
        _isInBackflipMode = false;
        _rigidbody = this.gameObject.GetComponent<Rigidbody>();

        _alive = true;
        _insideWaveZone = true;
        _isGrounded = false;
        _initialPos = transform.position;
        _travelledDistance = 0;

        _superManDistanceTotal = 0;
        _superManDistance = 0;

        // Both values start from the saved record; only _longestRun can change later.
        _longestRun = GameManager.Instance.GoSurfSave.LongestRun;
        _previousLongestRun = _longestRun;
        _currentBonus = BonusController.BonusType.None;
        _currentBonusCount = 0;
        // Saved before anything can swap in pipe brake values, so the brake's end has true
        // originals to restore.
        _originalLiftForce = _liftForce;
        _originalInvertedLiftForce = _invertedLiftForce;

        // The pre-game state keeps gravity, obstacles, empty tiles and the board collider off, and
        // moves the root to (10,-20,0) so StartGame can slide it to the origin.
        _preGame = false;
        _preGameEnded = false;
        _rigidbody.useGravity = false;
        _waveGenerator.CanSpawnObstacles = false;
        _waveGenerator.CanSpawnEmptyTile = false;
        _surfBoardMeshCollider.enabled = false;
        _preGameRootPos = new Vector3(10, -20, 0);
        _surferRoot.transform.localPosition = _preGameRootPos;
        _paddlingLerpPosition = 0.0f;

        // Sorting order 3 draws the surfer sprite in front; PelicanDie drops it to -5 and
        // SurferReset sets it back.
        _spriteAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = 3;

        _startPlayerLevel = 1;

        _skeletonMask.SetActive(false);

        GameManager.Instance.IsPerformingChallenge = false;
    }

    /// <summary>
    /// Builds the label from the localized "HUDHighScore" string, a space, the longest run and "M".
    /// </summary>
    public void SetHighScoreDisplay()
    {
        _uiController._highScoreTextField.text = I2.Loc.ScriptLocalization.Get("HUDHighScore") + " " + _longestRun + "M";
    }

    /// <summary>
    /// Puts the surfer back into the paddling state for a continue: flags and physics as in Awake,
    /// the wave cleared, trails hidden, and the surfer placed 25 units ahead of the breaking wave
    /// at a fixed height, with the distance origin shifted by the same 25.
    /// </summary>
    public void SurferReset()
    {
        _alive = true;
        _insideWaveZone = true;
        _isGrounded = false;
        _paddlingLerpPosition = 0.0f;

        _rigidbody.useGravity = false;
        _surfBoardMeshCollider.enabled = false;

        _spriteAnimator.SetTrigger("AnimateDeathPaddle");
        _boardAnimator.SetTrigger("AnimateDeathPaddle");

        _waveGenerator.ClearWave();

        _spriteAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = 3;

        _preGameRootPos = new Vector3(10, -20, 0);
        _surferRoot.transform.localPosition = _preGameRootPos;
        foreach (var item in _trailsList) {
            item.gameObject.SetActive(false);
        }
        _initialPos.x += 25;
        transform.position = new Vector3(BreakingWave.transform.position.x + 25, 4.19f, transform.position.z);
        _skeletonMask.SetActive(true);
    }

    // Use this for game initialization
    void Start()
    {
        // set auto surfer in tutorial of item sequence off if guided tutorial is done
        if (TutorialManager.Instance.IsBasicTutorialFinished && TutorialManager.Instance.IsItemSequenceGuidedTutorialFinished)
        {
            if (!TutorialManager.Instance.IsItemSequenceTutorialFinished)
            {
                GameObject qteTrack = Instantiate(TutorialManager.Instance.QteTrackPrefab);
                TutorialManager.Instance.QteTrackController = qteTrack.GetComponent<TutorialQteTrackController>();
                GameObject itemSequenceQteTrack = Instantiate(TutorialManager.Instance.ItemSequenceQteTrackPrefab);
                TutorialManager.Instance.ItemSequenceQteTrackController = itemSequenceQteTrack.GetComponent<TutorialItemSequenceQteTrackController>();

                // The tracks become children at local zero so they travel with the surfer.
                qteTrack.transform.parent = this.transform;
                qteTrack.transform.localPosition = Vector3.zero;
                itemSequenceQteTrack.transform.parent = this.transform;
                itemSequenceQteTrack.transform.localPosition = Vector3.zero;
            }
            _autoSurfMode = false;
        }
        // set guided tutorial as finished item sequence tutorial is done and guided tutorial was not finished yet
        else if (TutorialManager.Instance.IsItemSequenceTutorialFinished && TutorialManager.Instance.IsBasicTutorialFinished)
        {
            TutorialManager.Instance.SetItemSequenceGuidedTutorialFinished();
            _autoSurfMode = false;
        }
        // activate auto surfer while the basic tutorial is unfinished or the item sequence has started
        else
        {
            _autoSurfMode = !TutorialManager.Instance.IsBasicTutorialFinished || TutorialManager.Instance.IsItemSequenceTutorialStarted;
            GameObject qteTrack = Instantiate(TutorialManager.Instance.QteTrackPrefab);
            TutorialManager.Instance.QteTrackController = qteTrack.GetComponent<TutorialQteTrackController>();
            GameObject itemSequenceQteTrack = Instantiate(TutorialManager.Instance.ItemSequenceQteTrackPrefab);
            TutorialManager.Instance.ItemSequenceQteTrackController = itemSequenceQteTrack.GetComponent<TutorialItemSequenceQteTrackController>();
            qteTrack.transform.parent = this.transform;
            qteTrack.transform.localPosition = Vector3.zero;
            itemSequenceQteTrack.transform.parent = this.transform;
            itemSequenceQteTrack.transform.localPosition = Vector3.zero;
        }

        GameManager.Instance.LevelUp(false);

        _autoSurfXOffset = 0;
        _readyForQTE = false;
        _jumpingAutoSurf = false;
        _readyForJumpingAutoSurf = false;
        _readyForNonJumpingAutoSurf = false;
        _readyToSpawnObstacle = false;
        _isSecondTrickActivation = false;
        _goingUp = false;
        _shouldUseJumpingXOffset = false;
        _readyForPlayerControl = false;

        _startPlayerLevel = GameManager.Instance.GoSurfSave.PlayerLevel;
        _haveContinue = true;
        _nutrition = 100;

        // Records the starting gap to the wave, which becomes the point where a post-pipe boost
        // stops.
        _pipeBoostStopDistance = GetDistanceToBreakingWave();

        // The mission group is chosen by the player level read just above, so it stays fixed for
        // the session.
        _mgroup = GameManager.Instance.MissionGroups[_startPlayerLevel];
        // Three zeroed slots, one per mission index, matching how the trick and prop counters are
        // indexed.
        _specialMoveCount = new List<int>(new int[3]);
        _propSpottingCount = new List<int>(new int[3]);

        // Writes the mode back through SetSharkMode so the local flag, GameManager and visuals all
        // agree.
        if (GameManager.Instance.IsInSharkMode)
        {
            SetSharkMode(true);
        }
        else
        {
            SetSharkMode(false);
        }

        if (GameManager.Instance.GoSurfSave.IsControlInverted)
        {
            Physics.gravity = _originalInvertedGravity;
        }
        else
        {
            Physics.gravity = _originalGravity;
        }

        // Runs the per-session setup directly on every Start; the method ignores the index passed
        // in.
        this.OnLevelWasLoaded(1);
    }

    public void SetGravity(bool inverted)
    {
        if (inverted) {
            Physics.gravity = _originalInvertedGravity;
        } else {
            Physics.gravity = _originalGravity;
        }
    }

    /// <summary>
    /// Keeps the shark flag in step on both this object and GameManager, and swaps shark and board
    /// visuals.
    /// </summary>
    public void SetSharkMode(bool active)
    {
        _isInSharkMode = active;
        GameManager.Instance.IsInSharkMode = active;
        _sharkSprite.SetActive(active);
        _boardRoot.GetComponent<Renderer>().enabled = !active;
        foreach (GameObject item in _foamSpriteList)
        {
            item.SetActive(!active);
        }
    }

    /// <summary>
    /// Increments the shared magnet counter once for every matching mission, so two matching
    /// missions in the group add 2 per activation.
    /// </summary>
    public void SetMagneticOn()
    {
        GameManager.Instance.GoSurfSave.LifeTimeMagnetic++;
        IsMagnetic = true;
        _magnetFeedbackObject.SetActive(true);
        for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
        {
            SurfMission mission = _mgroup._missions[i];
            // A day-time limit passes only strictly between start and end, and a surfer limit only
            // for the selected surfer index.
            if (mission != null 
                && mission._type == SurfMission.MissionType.MagnetUsesCount
                && (!mission._hasDayTimeLimit || (DayNightManager.Instance.TimePosition > mission._limitStart && DayNightManager.Instance.TimePosition < mission._limitEnd))
                && (!mission._hasSurferLimit || mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex))
            {
                MagnetUsesCount++;
            }
        }
    }

    private void OnDestroy()
    {
        _breakingWave.OnEnterBreakingWave -= OnEnterBreakingWave;
        _breakingWave.OnExitBreakingWave -= OnExitBreakingWave;
    }

    /// <summary>
    /// Update handles keyboard shortcuts, the sky-zone 360 tap and, while a tutorial is running,
    /// the auto-surf path that replaces physics.
    /// </summary>
    void Update()
    {
        // Shortcuts act on key release: k resets the save, o grants a cutback bonus with count 4,
        // i zeroes the saved player level, u ends the tutorial, and m turns the magnet on.
        if (Input.GetKeyUp("k"))
        {
            GameManager.Instance.ResetSave();
        }
        
        if (Input.GetKeyUp("o"))
        {
            _currentBonus = BonusController.BonusType.Cutback;
            _currentBonusCount = 4;
        }

        if (Input.GetKeyUp("i"))
        {
            GameManager.Instance.GoSurfSave.PlayerLevel = 0;
            GameManager.Instance.SaveGame();
        }

        if (Input.GetKeyUp("u"))
        {
            TutorialManager.Instance.CheatEndTutorial();
        }

        if (Input.GetKeyUp("m"))
        {
            SetMagneticOn();
        }

        // Completes the first mission whose status is still false, shows a level-up or completion
        // banner for it, and stops after that one.
        if (Input.GetKeyUp("l"))
        {
            for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
            {
                if (!GameManager.Instance.GoSurfSave.CurrentMissionsStatuses[i])
                {
                    SurfMission mission = _mgroup._missions[i];
                    GameManager.Instance.CompleteMission(mission);
                    _shouldShowLevelUp = GameManager.Instance.CheckMissionsCompletion();
                    if (_shouldShowLevelUp)
                    {
                        _uiController._hudController.ShowLevelUp(mission.name);
                    }
                    else
                    {
                        _uiController._hudController.ShowMissionCompleted(mission.name);
                    }
                    break;
                }
            }
        }

        if (Input.GetKeyUp("n"))
        {
            Debug.Log(GameManager.Instance._giftPrizesList[GameManager.Instance.RandomWeightedGiftIndex()]);
        }

        // z, c and v set the matching bonus before calling the trick, since each trick method
        // returns at once if CurrentBonus differs.
        if (Input.GetKeyUp("z"))
        {
            CurrentBonus = BonusController.BonusType.Maneuver360;
            DoAerialTrick();
        }

        if (Input.GetKeyUp("x"))
        {
            CallSurferAnimation("Cutback");
        }

        if (Input.GetKeyUp("c"))
        {
            CurrentBonus = BonusController.BonusType.Backflip;
            StartBackflip();
        }

        if (Input.GetKeyUp("v"))
        {
            CurrentBonus = BonusController.BonusType.Superman;
            StartSuperman();
        }

        if (Input.GetKeyUp("q"))
        {
            GameManager.Instance.LevelUp(false);
        }

        // In the sky zone the first release only arms _validTapFor360; after that, a press records
        // its time, and a release within 0.2 s counts as a tap, e.g. press at 5.00 and release at
        // 5.15 calls OnTapMove.
        if (InsideSkyZone)
        {
            if (Input.GetButtonDown("Fire1") && (_validTapFor360 || TutorialManager.Instance.IsItemSequenceTutorialStarted))
            {
                _lastTapTimeFor360 = Time.time;
            }

            if (Input.GetButtonUp("Fire1"))
            {
                if (_lastTapTimeFor360 + 0.2f >= Time.time)
                {
                    OnTapMove();
                }
                else
                {
                    _validTapFor360 = true;
                }
            }
        }
        else
        {
            // Leaving the sky zone disarms the gesture, so each visit needs a fresh arming
            // release.
            _validTapFor360 = false;
        }

        if (_preGameEnded)
        {
            // While the basic tutorial runs, raw press and release go to the QTE track.
            if (!TutorialManager.Instance.IsBasicTutorialFinished)
            {
                if (Input.GetButtonDown("Fire1"))
                {
                    TutorialManager.Instance.QteTrackController.OnPress();
                }
                else if (Input.GetButtonUp("Fire1"))
                {
                    TutorialManager.Instance.QteTrackController.OnRelease();
                }
            }

            // Auto-surf is possible only while the final or item-sequence tutorial is unfinished;
            // once both finish this block is skipped.
            if (!TutorialManager.Instance.IsFinalTutorialFinished || !TutorialManager.Instance.IsItemSequenceTutorialFinished)
            {
                if (_autoSurfMode)
                {
                    // Zero is the "not captured" marker, so the offset is taken on the first
                    // auto-surf frame.
                    if (_autoSurfXOffset == 0)
                    {
                        _autoSurfXOffset = transform.position.x;
                    }
                    // Kinematic with gravity off so that writing transform.position below fully
                    // decides the path.
                    _rigidbody.useGravity = false;
                    _rigidbody.isKinematic = true;

                    Vector3 surferPosition = transform.position;

                    if (!JumpingAutoSurf)
                    {
                        // Gentle path: amplitude 2 around 1, so y ranges from -1 to 3; at x minus
                        // offset of 7.8 the sine is 0 and y is 1.
                        surferPosition.y = 2 * Mathf.Sin(-0.2f * (surferPosition.x - _autoSurfXOffset - 7.8f)) + 1;
                    }
                    else
                    {
                        if (_shouldUseJumpingXOffset)
                        {
                            // Jumping paths: amplitude 7 around 6, so y ranges from -1 to 13; the
                            // two forms differ by 31.416 in x inside the sine.
                            surferPosition.y = 7f * Mathf.Sin(-0.1f * (surferPosition.x - _autoSurfXOffset + 31.416f - 31.362f)) + 6;
                        }
                        else
                        {
                            surferPosition.y = 7f * Mathf.Sin(-0.1f * (surferPosition.x - _autoSurfXOffset - 31.362f)) + 6;
                        }
                    }

                    // Comparing the new target with the current y tells whether the path is
                    // rising, which flips the tilt sign below.
                    if (surferPosition.y > transform.position.y)
                    {
                        if (!_goingUp)
                        {
                            _goingUp = true;
                        }
                    }
                    else if (_goingUp)
                    {
                        _goingUp = false;
                    }

                    // 2.99 sits just under the gentle path's crest of 3, so QTE tracks start
                    // moving near the top.
                    if (ReadyForQTE && surferPosition.y > 2.99f)
                    {
                        if (TutorialManager.Instance.IsItemSequenceTutorialStarted)
                        {
                            TutorialManager.Instance.ItemSequenceQteTrackController.StartMoving();
                        }
                        else
                        {
                            TutorialManager.Instance.QteTrackController.StartMoving();
                        }
                    }

                    // -0.99 sits just above the common trough of -1, so path switches and spawns
                    // happen near the bottom, where both curves reach -1.
                    if (ReadyForJumpingAutoSurf && surferPosition.y < -0.99f)
                    {
                        // Tests the unshifted jumping form at the switch point and uses the
                        // shifted form when that one would give y above 0.
                        float y = 7f * Mathf.Sin(-0.1f * (surferPosition.x - _autoSurfXOffset - 31.362f)) + 6;
                        if (y > 0)
                        {
                            _shouldUseJumpingXOffset = true;
                        }
                        else
                        {
                            _shouldUseJumpingXOffset = false;
                        }
                        JumpingAutoSurf = true;
                        TutorialManager.Instance.ItemSequenceQteTrackController.SpawnFirstTapButton(transform.position);
                        ReadyForJumpingAutoSurf = false;
                    }

                    if (ReadyForNonJumpingAutoSurf && surferPosition.y < -0.99f)
                    {
                        JumpingAutoSurf = false;
                        ReadyForNonJumpingAutoSurf = false;
                        TutorialManager.Instance.ShowItemSequenceScreen7();
                    }

                    if (ReadyToSpawnObstacle && surferPosition.y < -0.99f)
                    {
                        TutorialManager.Instance.ItemSequenceQteTrackController.SpawnObstacle(transform.position);
                        ReadyToSpawnObstacle = false;
                    }

                    // Control returns to the player near the crest, after which the branch at the
                    // bottom restores physics.
                    if (ReadyForPlayerControl && surferPosition.y > 2.99)
                    {
                        AutoSurfMode = false;
                    }
                    transform.position = surferPosition;
                    // The tilt follows a sine of height, negated while rising; on the gentle path
                    // y of -1 gives 0 degrees and y of 1 gives about 30.
                    float rotation = 0;
                    if (!JumpingAutoSurf)
                    {
                        if (_goingUp)
                        {
                            rotation = -GetAutoSurfRotation(surferPosition.y);
                        }
                        else
                        {
                            rotation = GetAutoSurfRotation(surferPosition.y);
                        }
                    }
                    else
                    {
                        if (_goingUp)
                        {
                            rotation = -GetAutoSurfJumpingRotation(surferPosition.y);
                        }
                        else
                        {
                            rotation = GetAutoSurfJumpingRotation(surferPosition.y);
                        }
                    }

                    Vector3 eulerAngles = _modelTransform.localRotation.eulerAngles;
                    eulerAngles = new Vector3(eulerAngles.x, rotation, eulerAngles.z);
                    _modelTransform.localRotation = Quaternion.Euler(eulerAngles);
                }
                else if (_rigidbody.isKinematic)
                {
                    _rigidbody.useGravity = true;
                    _rigidbody.isKinematic = false;
                    _initialPos = transform.position;
                }
            }
        }
    }

    /// <summary>
    /// Tracks forward distance flown during superman phases; e.g. entering at x 100 and reading at
    /// x 130 gives total plus 30, and leaving at x 150 adds 50 to the total.
    /// </summary>
    public void InitSuperMan(bool mode)
    {
        if (IsInSupermanMode != mode && !mode)
        {
            IsInSupermanMode = mode;
            _superManDistanceTotal += Mathf.RoundToInt(transform.position.x - _superManPos.x);
            _superManDistance = _superManDistanceTotal;
            _superManPos.Set(0, 0, 0);
        }
        else if (IsInSupermanMode != mode && mode)
        {
            IsInSupermanMode = mode;
            _superManPos = transform.position;
        }

        if (IsInSupermanMode)
        {
            _superManDistance = _superManDistanceTotal + Mathf.RoundToInt(transform.position.x - _superManPos.x);
        }
    }

    /// <summary>
    /// FixedUpdate updates distance, mission counters, lift, forward velocity and tilt while alive,
    /// then checks missions after the final tutorial.
    /// </summary>
    void FixedUpdate()
    {
        if (_alive)
        {
            if (_preGameEnded)
            {
                if (IsInSharkMode)
                {
                    // Nutrition drains 0.12 per fixed step, so a full 100 empties in 834 steps.
                    _nutrition -= 0.12f;
                    if (_nutrition < 50)
                    {
                        // Below 50 the damage overlay fades in as (100 - nutrition) / 100; at 30
                        // nutrition alpha is 0.7.
                        _uiController._damageScreenCanvasGroup.alpha = (100 - _nutrition) * 0.01f;
                    }
                }

                // The old value is kept so session and lifetime totals can add only this step's
                // change.
                int oldTravelledDistance = _travelledDistance;
                if (TutorialManager.Instance.IsBasicTutorialFinished && !TutorialManager.Instance.IsItemSequenceTutorialStarted)
                {
                    _travelledDistance = Mathf.RoundToInt(transform.position.x - _initialPos.x + _superManDistance);
                }

                // The break adds the change at most once per step, even if several
                // session-distance missions match.
                for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
                {
                    SurfMission mission = _mgroup._missions[i];
                    if (mission != null && mission._type == SurfMission.MissionType.SessionDistance && (!mission._hasSurferLimit || mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex))
                    {
                        _sessionValidDistance += _travelledDistance - oldTravelledDistance;
                        break;
                    }
                }
                GameManager.Instance.GoSurfSave.LifetimeTravelledDistance += _travelledDistance - oldTravelledDistance;
            }

            UpdateHUD();

            // Mashing and lift apply only in the wave zone or during a cutback.
            if (InsideWaveZone || _isInCutbackMode)
            {
                //track tap mashing
                if (Input.GetButtonDown("Fire1"))
                {
                    // Presses more than 0.4 s apart stay valid; faster mashing sets _validTap
                    // false and adds the tap tax below.
                    if (Time.time - _lastTapTime > 0.4f)
                    {
                        _lastTapTime = Time.time;
                        _validTap = true;
                    }
                    else
                    {
                        _lastTapTime = Time.time;
                        _validTap = false;
                    }
                }

                //lift force
                bool buttonPress = false;
                // In shark mode, a nutrition of zero ignores the button so no lift is added.
                if (!IsInSharkMode || (IsInSharkMode && _nutrition > 0))
                {
                    buttonPress = Input.GetButton("Fire1");
                }

                // With inverted controls and an empty shark, gravity switches to the normal
                // direction.
                if (IsInSharkMode && GameManager.Instance.GoSurfSave.IsControlInverted && _nutrition <= 0)
                {
                    SetNormalGravity();
                }
                if (_preGameEnded && !_autoSurfMode && buttonPress && !_doingCutbackTrick)
                {
                    if (GameManager.Instance.GoSurfSave.IsControlInverted)
                    {
                        // The 2D vector becomes a 3D force with z 0, added on each fixed step
                        // while held.
                        _rigidbody.AddForce(new Vector2(0, _invertedLiftForce));
                    }
                    else
                    {
                        _rigidbody.AddForce(new Vector2(0, _liftForce));
                    }

                    // Upward speed over 10 loses 10 percent per step while held; 12 becomes 10.8.
                    if (_rigidbody.velocity.y > 10)
                    {
                        Vector3 velocity = _rigidbody.velocity;
                        velocity.y *= 0.9f;
                        _rigidbody.velocity = velocity;
                    }
                }

                // Gap to the wave minus 20, clamped to 0..20; a gap of 30 gives 10 and a tax of
                // 1.15 to the 10th, about 4.05, with the default factor.
                float distanceToBreakingWave = Mathf.Clamp((transform.position.x - BreakingWave.transform.position.x) - 20, 0, 20);
                float distanceTax = Mathf.Pow(1 + _waveDistanceDecelerationFactor, distanceToBreakingWave);
                float tapTax = 0;
                if (!_validTap)
                {
                    tapTax = _tapMashingBrake;
                }

                //forward velocity
                if (_preGameEnded && !_doingCutbackTrick)
                {
                    // Brake speed example with defaults: 5 minus 1 for vertical speed 2, minus 1
                    // for a gap under 20, minus 5 brake gives -2, letting the wave catch up.
                    if (_pipeBrakeActive)
                    {
                        _forwardVelocity = _forwardSpeed - Mathf.Abs(_rigidbody.velocity.y) * _forwardSpeedMultiplier - distanceTax - tapTax - _pipeBrakeAmount;

                        // When the wave is within the stop distance, the brake ends and gravity
                        // and lift go back to their pre-pipe values.
                        if (GetDistanceToBreakingWave() <= _pipeBrakeStopDistance)
                        {
                            _pipeBrakeActive = false;
                            _breakingWave.UseEnterPipeBoost = false;

                            SetGravity(GameManager.Instance.GoSurfSave.IsControlInverted);
                            _liftForce = _originalLiftForce;
                            _invertedLiftForce = _originalInvertedLiftForce;
                        }
                    }
                    else if (_pipeBoostActive)
                    {
                        // Boost adds the boost amount and ends when the gap reaches the stop
                        // distance, which also lets obstacles spawn again.
                        _forwardVelocity = _forwardSpeed - Mathf.Abs(_rigidbody.velocity.y) * _forwardSpeedMultiplier - distanceTax - tapTax + _pipeBoostAmount;
                        if (GetDistanceToBreakingWave() >= _pipeBoostStopDistance)
                        {
                            _pipeBoostActive = false;
                            _waveGenerator.CanSpawnObstacles = true;
                        }
                    }
                    else
                    {
                        // Outside brake and boost the surfer matches the wave speed; cutback speed
                        // adds 4 so the surfer pulls ahead.
                        if (!_isInPipeMode)
                        {
                            if (_useCutbackSpeed)
                            {
                                _forwardVelocity = BreakingWave.ForwardSpeed + 4;
                            }
                            else
                            {
                                _forwardVelocity = BreakingWave.ForwardSpeed;
                            }
                        }
                        else
                        {
                            _forwardVelocity = BreakingWave.ForwardSpeed;
                        }
                    }
                }
                else if (_doingCutbackTrick)
                {
                    if (_useCutbackSpeed)
                    {
                        _forwardVelocity = BreakingWave.ForwardSpeed + 4;
                    }
                    else
                    {
                        _forwardVelocity = BreakingWave.ForwardSpeed;
                    }
                }
                else
                {
                    // Before the pre-game ends, the surfer simply keeps pace with the wave.
                    _forwardVelocity = BreakingWave.ForwardSpeed;
                }
            }
            else
            {
                _forwardVelocity = BreakingWave.ForwardSpeed;
            }

            // The animator value is sent every step, even during auto-surf.
            _spriteRotator.SetFloat("VerticalSpeed", _rigidbody.velocity.y);

            //rotation
            if (!_autoSurfMode)
            {
                // Physics tilt is skipped in auto-surf, where Update writes the rotation instead.
                float rotation = -_rotationModifier * _rigidbody.velocity.y;
                Vector3 eulerAngles = _modelTransform.localRotation.eulerAngles;
                eulerAngles = new Vector3(eulerAngles.x, rotation, eulerAngles.z);
                _modelTransform.localRotation = Quaternion.Euler(eulerAngles);
            }
        }

        // Missions are checked on every fixed step, even after death, once the final tutorial is
        // done and play has started.
        if (TutorialManager.Instance.IsFinalTutorialFinished && _preGameEnded)
        {
            CheckMissionCompletion();
        }
    }

    /// <summary>
    /// Rotation is 0 at y of -1, about 30 at y of 1 and about 0 again at y of 3, matching the
    /// gentle path's range.
    /// </summary>
    private float GetAutoSurfRotation(float y)
    {
        return 30f * Mathf.Sin(0.7854f * (y - -1f));
    }

    /// <summary>
    /// For the jumping path, y of 6 gives about 40 degrees and y of 13 about 0.
    /// </summary>
    private float GetAutoSurfJumpingRotation(float y)
    {
        return 40f * Mathf.Sin(0.2244f * (y - -1f));
    }

    /// <summary>
    /// Forward motion is applied here by hand, frame-rate scaled, while the Rigidbody only supplies
    /// vertical motion.
    /// </summary>
    void LateUpdate()
    {
        Vector3 position = transform.position;
        position.x += _forwardVelocity * Time.deltaTime;

        if (_doingCutbackTrick && !_hasCentralizedForCutback)
        {
            // During a cutback the surfer eases toward y 0 with a 0.4 s smoothing time; entering
            // the band between -0.5 and 0.5 runs DoCutbackTrick once.
            position.y = Mathf.SmoothDamp(position.y, 0, ref currentCutbackVerticalSpeed, 0.4f);

            if (position.y < 0.5f && position.y > -0.5f)
            {
                _hasCentralizedForCutback = true;
                DoCutbackTrick();
            }
        }

        transform.position = position;

        if (_preGameEnded && TutorialManager.Instance.IsItemSequenceTutorialFinished)
        {

            // Both wave speed and surfer speed rise, by 0.04 and 0.02 per second, while either is
            // under 20, and each is capped at 20.
            if (_breakingWave.ForwardSpeed < 20 || _forwardSpeed < 20)
            {
                _breakingWave.ForwardSpeed = Mathf.Clamp(_breakingWave.ForwardSpeed + 0.04f * Time.deltaTime, 0, 20);
                _forwardSpeed = Mathf.Clamp(_forwardSpeed + 0.02f * Time.deltaTime, 0, 20);
            }
        }

        if (_preGame)
        {
            // The slide takes about 3.03 s, since t grows by 0.33 per second; once t reaches 1 the
            // lerp gives x of 0, which ends the pre-game.
            _paddlingLerpPosition += 0.33f * Time.deltaTime;
            _surferRoot.transform.localPosition = Vector3.Lerp(_preGameRootPos, Vector3.zero, _paddlingLerpPosition);

            if (_surferRoot.transform.localPosition.x == 0)
            {
                _preGame = false;
                OnPregameEnded();
            }
        }

        if (_isInSharkMode)
        {
            // Shark mode caps height at 5 and zeroes all velocity whenever the cap is hit.
            if (transform.position.y > 5)
            {
                Vector3 newPos = transform.position;
                newPos.y = 5;
                transform.position = newPos;
                _rigidbody.velocity = Vector3.zero;
            }
        }
    }

    #endregion

    public void SetNormalGravity()
    {
        Physics.gravity = _originalGravity;
    }

    public void SetInvertedGravity()
    {
        Physics.gravity = _originalInvertedGravity;
    }

    public void PlayInvincibleHitSound()
    {
        if (_invincibleHitSound != null)
        {
            SoundManager.Instance.PlayOneShot(_invincibleHitSound);
        }
    }

    public void PlayNormalHitSound()
    {
        if (_normalHitSound != null)
        {
            SoundManager.Instance.PlayOneShot(_normalHitSound);
        }
    }

    /// <summary>
    /// Without the basic tutorial done, pressing start opens the first tutorial screen instead of
    /// starting a run.
    /// </summary>
    public void OnPressStart()
    {
        if (TutorialManager.Instance.IsBasicTutorialFinished)
        {
            StartGame();
        }
        else
        {
            TutorialManager.Instance.ShowBasicScreen1();
        }
    }

    /// <summary>
    /// Starts the paddling pre-game; LateUpdate finishes it and calls OnPregameEnded.
    /// </summary>
    public void StartGame()
    {
        _skeletonMask.gameObject.SetActive(false);
        if (TutorialManager.Instance.IsItemSequenceTutorialStarted)
        {
            if (TutorialManager.Instance.IsItemSequenceGuidedTutorialFinished) {
                TutorialManager.Instance.EnableItemSequenceCountdown();
            }
            else
            {
                TutorialManager.Instance.StartItemSequenceTutorial();
            }
        }
        _uiController.EnableCountdown();
        _preGame = true;
        _preGameEnded = false;
        if (!_isInSharkMode)
        {
            // The "Init" trigger goes to the board outside shark mode and to the sprite in shark
            // mode.
            _boardAnimator.SetTrigger("Init");
        }
        else
        {
            _spriteAnimator.SetTrigger("Init");
        }

        // Replay recording starts only when the recording library supports it and the save has
        // replays on; ShowDeathScreen and ShowHighScoreDeathScreen stop it.
        if (Everyplay.IsRecordingSupported() && GameManager.Instance.GoSurfSave.IsReplayOn)
        {
            Debug.Log("StartRecording");
            Everyplay.StartRecording();
        }
    }

    /// <summary>
    /// Enables spawning and places run markers, then turns physics on after a 0.3 s delay through
    /// ReactivateGravity.
    /// </summary>
    private void OnPregameEnded()
    {

        if (!_isInSharkMode)
        {
            _waveGenerator.CanSpawnEmptyTile = true;
            _spriteAnimator.SetTrigger("Init");
            AnalyticManager.Instance.Track("regular_mode_start", null);
        }
        else
        {
            AnalyticManager.Instance.Track("shark_mode_start", null);
        }
        _waveGenerator.CanSpawnObstacles = true;
        _waveGenerator.GameStarted = true;
        // Markers appear only after both late tutorials are finished, and each is positioned as a
        // distance ahead of the surfer's current x.
        if (TutorialManager.Instance.IsFinalTutorialFinished && TutorialManager.Instance.IsItemSequenceTutorialFinished)
        {
            if (_longestRun > 0)
            {
                GameObject highScoreMarker = Instantiate(_highScoreMarkerPrefab);
                highScoreMarker.transform.position = new Vector3(transform.position.x + _longestRun, 0, 0);
            }

            if (GameManager.Instance.LastDeathPosition > 0 && GameManager.Instance.LastDeathPosition != _longestRun)
            {
                GameObject deathMarker = Instantiate(_deathMarkerPrefab);
                deathMarker.transform.position = new Vector3(transform.position.x + GameManager.Instance.LastDeathPosition, 0, 0);
            }

            if (GameManager.Instance.IsPerformingChallenge && !GameManager.Instance.IsChallengeCreator)
            {
                GameObject multiplayerHeadMarker = Instantiate(_multiplayerHeadMarkerPrefab);
                multiplayerHeadMarker.transform.position = new Vector3(transform.position.x + GameManager.Instance.CurrentChallengeEnemy.Score, 0, 0);
            }
        }

        this.Invoke("ReactivateGravity", 0.3f);
    }

    /// <summary>
    /// Setting _preGameEnded here opens distance tracking, lift and mission checks.
    /// </summary>
    public void ReactivateGravity()
    {
        _rigidbody.useGravity = true;
        _preGameEnded = true;
        _surfBoardMeshCollider.enabled = true;

        // The origin is rebased only while a continue remains, so distance restarts from here at
        // game start.
        if (_haveContinue)
        {
            _initialPos = transform.position;
        }

        if (!_isInSharkMode)
        {
            foreach (var item in _trailsList) {
                item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Refreshed on every fixed step with the distance plus "M" and the saved currency.
    /// </summary>
    private void UpdateHUD()
    {
        _uiController._currentScoreTextField.text = _travelledDistance.ToString() + "M";
        _uiController._currencyTextField.text = GameManager.Instance.GoSurfSave.CurrencyAmount.ToString();
    }

    public void SpawnInvincibleFeedback()
    {
        GameObject feedback = Instantiate(_invincibleFeedbackPrefab);
        feedback.transform.position = transform.position;
        feedback.transform.SetParent(transform);
    }

    /// <summary>
    /// Requires the 360 bonus; it raises lifetime aerial and 360 counts and the slot counters of
    /// matching trick missions, then clears the bonus count and plays the sound 0.8 s later.
    /// </summary>
    public void DoAerialTrick()
    {
        if (CurrentBonus != BonusController.BonusType.Maneuver360)
            return;

        GameManager.Instance.GoSurfSave.LifeTimeAerial++;
        GameManager.Instance.GoSurfSave.LifeTime360++;
        for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
        {
            SurfMission mission = _mgroup._missions[i];
            if (mission != null && mission._type == SurfMission.MissionType.SpecialMoveCount)
            {
                if ((!mission._hasDayTimeLimit || (DayNightManager.Instance.TimePosition > mission._limitStart && DayNightManager.Instance.TimePosition < mission._limitEnd))
                 && (!mission._hasSurferLimit || mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex))
                {

                    // A 360 counts toward missions asking for a 360, any aerial or any trick.
                    if (mission._maneuverType == SurfMission.ManeuversType.Maneuver360 || mission._maneuverType == SurfMission.ManeuversType.Aerial || mission._maneuverType == SurfMission.ManeuversType.Any)
                    {
                        _specialMoveCount[i]++;
                    }
                }
            }
        }
        _inBonus = true;
        CallSurferAnimation("360");
        CurrentBonusCount = 0;
        _uiController.ActivateTimer();
        Invoke("PlayAerialTrickSound", 0.8f);
    }

    private void PlayAerialTrickSound()
    {
        SoundManager.Instance.PlayOneShot(_aerialTrickSound);
    }

    public void StartTorpedoMode()
    {
        _runnerSpawnController.SpawnRunner();
    }

    /// <summary>
    /// Halves game speed; nothing in this file sets it back except Awake and SetRegularTimeScale.
    /// </summary>
    public void ActivateSlowMotion()
    {
        Time.timeScale = 0.5f;
    }

    public void ActivateGodMode()
    {
        _isInvincible = true;
        _shieldObject.SetActive(true);
        _audioSource.PlayOneShot(_invincibleAudioClip);
    }

    /// <summary>
    /// Stopping the AudioSource ends the looping god-mode clip along with anything else on that
    /// source.
    /// </summary>
    public void DisableGodMode(bool fromHit = true)
    {
        _isInvincible = false;
        _shieldObject.SetActive(false);
        _audioSource.Stop();
        _uiController.Reset();

        // During the item sequence, the first trick's end moves the tutorial to its next screen.
        if (TutorialManager.Instance.IsItemSequenceTutorialStarted && !IsSecondTrickActivation)
        {
            TutorialManager.Instance.ShowItemSequenceScreen8();

        }
    }
    /// <summary>
    /// OnEnterPipeMode calls this directly, so a subscriber must be attached before a pipe starts.
    /// </summary>
    public PipeDelegate EnterPipeMode;
    /// <summary>
    /// Called when entering a pipe
    /// </summary>
    public void OnEnterPipeMode()
    {
        // The guard keeps counting and physics swaps from happening twice while already inside a
        // pipe.
        if (!IsInPipeMode)
        {
            GameManager.Instance.GoSurfSave.LifeTimeBarrel++;
            for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
            {
                SurfMission mission = _mgroup._missions[i];
                if (mission != null && mission._type == SurfMission.MissionType.SpecialMoveCount)
                {
                    if ((!mission._hasDayTimeLimit || (DayNightManager.Instance.TimePosition > mission._limitStart && DayNightManager.Instance.TimePosition < mission._limitEnd))
                     && (!mission._hasSurferLimit || mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex))
                    {

                        if (mission._maneuverType == SurfMission.ManeuversType.Pipe || mission._maneuverType == SurfMission.ManeuversType.Any)
                        {
                            _specialMoveCount[i]++;
                        }
                    }
                }
            }
            _isInPipeMode = true;
            _wasInPipeMode = true;
            _pipeBrakeActive = true;
            _breakingWave.UseEnterPipeBoost = true;
            EnterPipeMode();

            // Pipe brake physics: gravity and lift switch to the brake values, which FixedUpdate
            // restores when the brake ends.
            Physics.gravity = new Vector3(0, GameManager.Instance.GoSurfSave.IsControlInverted ? _pipeBrakeInvertedGravity : _pipeBrakeGravity, 0);
            _liftForce = _pipeBrakeLiftForce;
            _invertedLiftForce = _pipeBrakeInvertedLiftForce;
            _waveGenerator.CanSpawnEmptyTile = false;
        }
    }
    /// <summary>
    /// Called directly by OnExitPipeMode, so it also needs a subscriber.
    /// </summary>
    public PipeDelegate ExitPipeMode;
    /// <summary>
    /// Called when exiting a pipe
    /// </summary>
    public void OnExitPipeMode()
    {
        // Leaving the pipe starts the boost phase, which FixedUpdate ends at the boost stop
        // distance.
        _isInPipeMode = false;
        _pipeBoostActive = true;
        _insidePipeZone = false;
        ExitPipeMode();
        _waveGenerator.CanSpawnEmptyTile = true;
        this.InsideWaveZone = true;
    }

    /// <summary>
    /// Requires the pipe bonus; it starts the wave's pipe mode, then runs the shared pipe entry.
    /// </summary>
    public void StartPipe()
    {
        if (this.CurrentBonus != BonusController.BonusType.Pipe)
            return;

        _inBonus = true;
        _spriteAnimator.SetTrigger("AnimateTubeIdle");
        _waveGenerator.EnterPipeMode();
        CurrentBonusCount = 0;
        OnEnterPipeMode();
    }

    /// <summary>
    /// Requires the cutback bonus; it counts the trick, turns on invincibility and cutback speed,
    /// and schedules the trick one second before CutbackTime runs out, e.g. 14 s with one upgrade
    /// level.
    /// </summary>
    public void StartCutback()
    {
        if (this.CurrentBonus != BonusController.BonusType.Cutback)
            return;

        for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
        {
            SurfMission mission = _mgroup._missions[i];
            if (mission != null && mission._type == SurfMission.MissionType.SpecialMoveCount)
            {
                if ((!mission._hasDayTimeLimit || (DayNightManager.Instance.TimePosition > mission._limitStart && DayNightManager.Instance.TimePosition < mission._limitEnd))
                 && (!mission._hasSurferLimit || mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex))
                {

                    if (mission._maneuverType == SurfMission.ManeuversType.Cutback || mission._maneuverType == SurfMission.ManeuversType.Any)
                    {
                        _specialMoveCount[i]++;
                    }
                }
            }
        }


        _inBonus = true;
        _isInCutbackMode = true;
        CurrentBonusCount = 0;
        _uiController.ActivateTimer();
        BreakingWave.OnEnterCutbackMode();
        ActivateGodMode();
        _useCutbackSpeed = true;

        Invoke("PrepareForCutbackTrick", CutbackTime - 1);
    }

    /// <summary>
    /// Requires the backflip bonus; it counts the trick as aerial and backflip and gives layer 1 of
    /// both animators full weight.
    /// </summary>
    public void StartBackflip()
    {
        if (this.CurrentBonus != BonusController.BonusType.Backflip)
            return;


        GameManager.Instance.GoSurfSave.LifeTimeAerial++;
        GameManager.Instance.GoSurfSave.LifeTimeBackflip++;
        for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
        {
            SurfMission mission = _mgroup._missions[i];
            if (mission != null && mission._type == SurfMission.MissionType.SpecialMoveCount)
            {
                if ((!mission._hasDayTimeLimit || (DayNightManager.Instance.TimePosition > mission._limitStart && DayNightManager.Instance.TimePosition < mission._limitEnd))
                 && (!mission._hasSurferLimit || mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex))
                {

                    if (mission._maneuverType == SurfMission.ManeuversType.Backflip || mission._maneuverType == SurfMission.ManeuversType.Aerial || mission._maneuverType == SurfMission.ManeuversType.Any)
                    {
                        _specialMoveCount[i]++;
                    }
                }
            }
        }
        _inBonus = true;
        CurrentBonusCount = 0;
        _uiController.ActivateTimer();
        CallSurferAnimation("Backflip");

        _spriteAnimator.SetLayerWeight(1, 1f);
        _boardAnimator.SetLayerWeight(1, 1f);
    }

    /// <summary>
    /// Requires the superman bonus; it counts the trick as aerial and superman and shows the
    /// superman feedback object.
    /// </summary>
    public void StartSuperman()
    {
        if (this.CurrentBonus != BonusController.BonusType.Superman)
            return;

        GameManager.Instance.GoSurfSave.LifeTimeAerial++;
        GameManager.Instance.GoSurfSave.LifeTimeSuperman++;
        for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
        {
            SurfMission mission = _mgroup._missions[i];
            if (mission != null && mission._type == SurfMission.MissionType.SpecialMoveCount)
            {
                if ((!mission._hasDayTimeLimit || (DayNightManager.Instance.TimePosition > mission._limitStart && DayNightManager.Instance.TimePosition < mission._limitEnd))
                 && (!mission._hasSurferLimit || mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex))
                {

                    if (mission._maneuverType == SurfMission.ManeuversType.Superman || mission._maneuverType == SurfMission.ManeuversType.Aerial || mission._maneuverType == SurfMission.ManeuversType.Any)
                    {
                        _specialMoveCount[i]++;
                    }
                }
            }
        }
        _inBonus = true;
        CurrentBonusCount = 0;
        _uiController.ActivateTimer();
        CallSurferAnimation("Superman");
        _supermanFeedbackObject.SetActive(true);
    }

    /// <summary>
    /// Freezes physics and starts the LateUpdate centring that leads into DoCutbackTrick.
    /// </summary>
    public void PrepareForCutbackTrick()
    {
        _hasCentralizedForCutback = false;
        _doingCutbackTrick = true;
        _rigidbody.useGravity = false;
        _rigidbody.isKinematic = true;
    }

    /// <summary>
    /// Timeline from the centring moment: the wave pauses at once, exits cutback mode at 0.3 s,
    /// resumes at 1 s, and the cutback ends at 2 s.
    /// </summary>
    public void DoCutbackTrick()
    {
        CallSurferAnimation("Cutback");
        _useCutbackSpeed = false;
        PauseWave();
        this.Invoke("BackTrickWave", 0.3f);
        this.Invoke("EndCutback", 2f);
        this.Invoke("ResumeWave", 1f);
    }

    /// <summary>
    /// Gives control back to physics and ends invincibility without tutorial effects for hits.
    /// </summary>
    public void EndCutback()
    {
        _rigidbody.useGravity = true;
        _rigidbody.isKinematic = false;
        _doingCutbackTrick = false;
        _isInCutbackMode = false;
        DisableGodMode(false);
    }

    public void BackTrickWave()
    {
        BreakingWave.OnExitCutbackMode();
    }

    /// <summary>
    /// A speed of -0.2 plays the front wave animation slowly backwards while _cutbackBrake is set.
    /// </summary>
    public void PauseWave()
    {
        _cutbackBrake = true;
        BreakingWave._frontWaveAnimator.SetFloat("AnimSpeed", -0.2f);
    }

    public void ResumeWave()
    {
        _cutbackBrake = false;
        BreakingWave._frontWaveAnimator.SetFloat("AnimSpeed", 1);
    }

    #region Breaking Wave Callbacks

    /// <summary>
    /// Only a live surfer changes sound, and the timer starts only when the wave is entered during
    /// pipe mode.
    /// </summary>
    public void OnEnterBreakingWave()
    {
        if (_alive)
        {
            SoundManager.Instance.CrossFadeToPipeWaveSound();
            if (this.IsInPipeMode)
            {
                _uiController.ActivateTimer();
            }
        }
    }

    /// <summary>
    /// The cheer plays only on the first wave exit after a pipe has ended, since _wasInPipeMode is
    /// then cleared.
    /// </summary>
    public void OnExitBreakingWave()
    {
        SoundManager.Instance.CrossFadeToRegularWaveSound();

        if (!IsInPipeMode && _wasInPipeMode)
        {
            _spriteAnimator.SetTrigger("AnimateIdle");
            SoundManager.Instance.PlayOneShot(_cheerSound);
            SoundManager.Instance.CrossFadeToRegularWaveSound();
            _wasInPipeMode = false;
        }
    }
    #endregion

    public void Cheer()
    {
        _spriteAnimator.SetTrigger("AnimateCelebrating");
    }

    #region Death Methods
    /// <summary>
    /// Pauses time, checks gifts, and shows the rating prompt ahead of the death screen when it is
    /// due and not yet shown.
    /// </summary>
    private void ShowDeathScreen()
    {
        DeathPause();
        GameManager.Instance.CheckGiftTime();
        if (GameManager.Instance.GoSurfSave.RateLaunchesPassed && !GameManager.Instance.GoSurfSave.IsRateShown)
        {
            _uiController.ShowRateScreen();
        }
        else
        {
            _uiController.ShowDeathScreen();
        }
        if (Everyplay.IsRecordingSupported() && GameManager.Instance.GoSurfSave.IsReplayOn)
        {
            Debug.Log("StopRecording");
            Everyplay.StopRecording();
        }
    }

    private void ShowHighScoreDeathScreen()
    {
        DeathPause();
        GameManager.Instance.CheckGiftTime();
        if (GameManager.Instance.GoSurfSave.RateLaunchesPassed && !GameManager.Instance.GoSurfSave.IsRateShown)
        {
            _uiController.ShowRateScreen();
        }
        else
        {
            _uiController.ShowHighScoreDeathScreen();
        }
        
        if (Everyplay.IsRecordingSupported() && GameManager.Instance.GoSurfSave.IsReplayOn)
        {
            Debug.Log("StopRecording");
            Everyplay.StopRecording();
        }
    }

    /// <summary>
    /// Shared end of every death: it notifies the managers, shakes the camera, takes a screenshot
    /// at 0.5 s, then offers a continue at 2 s or confirms death.
    /// </summary>
    private void CheckScoreUponDeath()
    {
        _skeletonMask.SetActive(true);
        if (!GameManager.Instance.GoSurfSave.RateDistancePassed && _travelledDistance >= 500)
        {
            GameManager.Instance.RateDistanceCompleted();
        }

        TutorialManager.Instance.OnDeath();
        DayNightManager.Instance.OnDeath();
        PlayNormalHitSound();
        _mCameraController.ScreenShake();
        Invoke("TakeScreenshot", 0.5f);

        // A continue is offered only after the item sequence, while one remains and beyond 450
        // metres; CanRetry checks the same rule.
        if (TutorialManager.Instance.IsItemSequenceTutorialFinished && _haveContinue && _travelledDistance > 450)
        {
            Invoke("ResgatePOP", 2f);
        }
        else
        {
            DeathConfirm(2f);
        }
    }

    /// <summary>
    /// Records the death, and on a new record saves the longest run, reports it and shows the high
    /// score screen after the delay.
    /// </summary>
    public void DeathConfirm(float delay = 2f)
    {
        GameManager.Instance.GoSurfSave.LifeTimeDeaths++;
        GameManager.Instance.SaveGame();
        GameManager.Instance.SessionCoins = 0;
        GameManager.Instance.LastDeathPosition = _travelledDistance;
        TutorialManager.Instance.HideSkipButton();

        if (_travelledDistance > _longestRun)
        {
            _isHighScore = true;
            _longestRun = _travelledDistance;
            ReportScore(_longestRun);
            GameManager.Instance.GoSurfSave.LongestRun = _longestRun;
            GameManager.Instance.SaveGame();

            Invoker.InvokeDelayed(ShowHighScoreDeathScreen, delay);
        }
        else
        {
            _isHighScore = false;
            Invoker.InvokeDelayed(ShowDeathScreen, delay);
        }
    }
    #endregion


    /// <summary>
    /// Scans the group's missions, skipping any whose saved status at the same index is already
    /// true, and completes those whose counter reaches the target.
    /// </summary>
    private void CheckMissionCompletion()
    {
        for (int i = 0, count = _mgroup._missions.Count; i < count; i++)
        {
            SurfMission mission = _mgroup._missions[i];
            if (mission != null && !GameManager.Instance.GoSurfSave.CurrentMissionsStatuses[i])
            {
                switch (mission._type)
                {
                    case SurfMission.MissionType.SessionDistance:
                        if (_travelledDistance >= mission._amountToComplete)
                        {
                            // With a surfer limit, distance counts only for the selected surfer.
                            if (mission._hasSurferLimit)
                            {
                                if (mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex)
                                {
                                    GameManager.Instance.CompleteMission(mission);
                                    _isCurrentMissionCompleted = true;
                                }
                            }
                            else 
                            {
                                GameManager.Instance.CompleteMission(mission);
                                _isCurrentMissionCompleted = true;
                            }
                        }
                        break;

                    case SurfMission.MissionType.LifetimeDistance:
                        if (GameManager.Instance.GoSurfSave.LifetimeTravelledDistance >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;

                    case SurfMission.MissionType.SessionCoins:
                        if (GameManager.Instance.SessionCoins >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;

                    case SurfMission.MissionType.LifetimeCoins:
                        if (GameManager.Instance.GoSurfSave.LifetimeCoins >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;

                    case SurfMission.MissionType.PowerupCount:
                        if (_powerupCount >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;

                    case SurfMission.MissionType.SharkAvoidCount:
                        if (_sharkAvoidCount >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;
                    // Prop and trick counters are read from the slot matching the mission's index.
                    case SurfMission.MissionType.PropSpottingCount:
                        if (_propSpottingCount[i] >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;
                    case SurfMission.MissionType.InvincibleCollisionsCount:
                        if (_invincibleCollisionsCount >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;
                    case SurfMission.MissionType.SpecialMoveCount:
                        if (_specialMoveCount[i] >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;
                    case SurfMission.MissionType.MagnetUsesCount:
                        if (_magnetUsesCount >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;
                    case SurfMission.MissionType.BreakHighScore:
                        if (GameManager.Instance.CurrentSurfer.LongestRun < GameManager.Instance.CurrentSurfer.TravelledDistance)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;
                    case SurfMission.MissionType.SessionDays:
                        // Adds elapsed step time as a fraction of a day; with a 60 s day, 120 s of
                        // play floors to 2 days.
                        _timerCountingDays += Time.deltaTime/DayNightManager.Instance._dayDuration;
                        if (Mathf.Floor(_timerCountingDays) >= mission._amountToComplete)
                        {
                            GameManager.Instance.CompleteMission(mission);
                            _isCurrentMissionCompleted = true;
                        }
                        break;
                }

                // The shared flag is cleared at once, so each completion shows exactly one banner.
                if (_isCurrentMissionCompleted)
                {
                    _isCurrentMissionCompleted = false;
                    _lastMissionGroupMissionAmount = GameManager.Instance.CurrentMissionGroup._missions.Count;

                    _shouldShowLevelUp = GameManager.Instance.CheckMissionsCompletion();
                    if (_shouldShowLevelUp)
                    {
                        _uiController._hudController.ShowLevelUp(mission.name);
                    }
                    else
                    {
                        _uiController._hudController.ShowMissionCompleted(mission.name);
                    }
                }
            }
        }
    }

    public void TakeScreenshot()
    {
        GameManager.Instance.TakeScreenShot();
    }

    #region Game Center Comunication
    // This function demonstrates how to report a high score to the Game Center.
    public void ReportScore(int score)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, GameManager.Instance.IOSLeaderboardID, (bool success) =>
			{
                // Handle success or failure
                if (success)
                {
                    Debug.Log("==iOS GC report score ok: " + score + "\n");
                }
                else
                {
                    Debug.Log("==iOS GC report score Failed: " + GameManager.Instance.IOSLeaderboardID + "\n");
                }
            });
        }
        else
        {
            Debug.Log("==iOS GC can't report score, not authenticated\n");
        }
    }
    #endregion

    /// <summary>
    /// Zeroing the speed halts LateUpdate's forward drift, and FixedUpdate no longer resets it
    /// after death.
    /// </summary>
    public void PlayDeathSound1()
    {
        SoundManager.Instance.PlayOneShot(_deathSound1);
        _forwardVelocity = 0;
    }

    public void PlayDeathSound2()
    {
        SoundManager.Instance.PlayOneShot(_deathSound2);
        _forwardVelocity = 0;
    }

    #region Shark Mode Stuff
    /// <summary>
    /// The eaten value is added and clamped; 90 plus 25 gives 100.
    /// </summary>
    public void Eat(int nutritionValue)
    {
        _sharkSprite.GetComponent<Animator>().SetTrigger("AnimateAttack");
        _nutrition = Mathf.Clamp(_nutrition + nutritionValue, 0, 100);
    }
    #endregion


    #region Death Methods
    /// <summary>
    /// Random.Range with integers excludes the upper bound, so the value is 1 or 2 with equal
    /// chance.
    /// </summary>
    public void Die()
    {
        if (_alive)
        {
            _alive = false;

            int randomAnimation = Random.Range(1, 3);
            _rigidbody.useGravity = false;
            // Only vertical velocity is cleared, so the body stops rising or falling without
            // gravity.
            _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, 0, _rigidbody.velocity.z);

            if (randomAnimation == 1)
            {
                _spriteAnimator.SetTrigger("AnimateDeathJump");
                Invoke("PlayDeathSound1", 0.73f);
            }
            else
            {
                _spriteAnimator.SetTrigger("AnimateDeathFace");
                Invoke("PlayDeathSound1", 0.66f);
            }
            _boardAnimator.SetTrigger("AnimateDeath");

            TutorialManager.Instance.OnObstacleDeath();

            CheckScoreUponDeath();
        }
    }

    /// <summary>
    /// Same as Die, but it reports a water death to the tutorial.
    /// </summary>
    public void WaterDie()
    {
        if (_alive)
        {
            _alive = false;

            int randomAnimation = Random.Range(1, 3);
            _rigidbody.useGravity = false;
            _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, 0, _rigidbody.velocity.z);

            if (randomAnimation == 1)
            {
                _spriteAnimator.SetTrigger("AnimateDeathJump");
                Invoke("PlayDeathSound1", 0.73f);
            }
            else
            {
                _spriteAnimator.SetTrigger("AnimateDeathFace");
                Invoke("PlayDeathSound1", 0.66f);
            }
            _boardAnimator.SetTrigger("AnimateDeath");

            if (TutorialManager.Instance.IsFinalTutorialFinished)
            {
                TutorialManager.Instance.OnWaterDeath();
            }
            else
            {
                TutorialManager.Instance.OnWaterDeath();
            }

            CheckScoreUponDeath();
        }
    }

    /// <summary>
    /// Plays the donut sound at once and the second death sound 1.13 s later.
    /// </summary>
    public void DonutDie()
    {
        if (_alive)
        {
            _alive = false;

            _rigidbody.useGravity = false;
            _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, 0, _rigidbody.velocity.z);

            _spriteAnimator.SetTrigger("AnimateDeathDonut");

            _boardAnimator.SetTrigger("AnimateDeath");
            SoundManager.Instance.PlayOneShot(_donutDeathSound);
            Invoke("PlayDeathSound2", 1.13f);

            TutorialManager.Instance.OnObstacleDeath();

            CheckScoreUponDeath();
        }
    }

    public void SharkDie()
    {
        if (_alive)
        {
            _alive = false;

            _rigidbody.useGravity = false;
            _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, 0, _rigidbody.velocity.z);

            _spriteAnimator.SetTrigger("AnimateDeathShark");

            _boardAnimator.SetTrigger("AnimateDeath");
            Invoke("PlayDeathSound1", 0.4f);

            TutorialManager.Instance.OnObstacleDeath();

            CheckScoreUponDeath();
        }
    }

    /// <summary>
    /// Gravity stays on for 2 seconds so the surfer falls, then setGravityFalse freezes vertical
    /// motion.
    /// </summary>
    public void AirDie()
    {
        if (_alive)
        {
            _alive = false;
            Invoke("setGravityFalse", 2.0f);
            _spriteAnimator.SetTrigger("AnimateDeathPelican");

            _boardAnimator.SetTrigger("AnimateDeath");

            TutorialManager.Instance.OnObstacleDeath();

            CheckScoreUponDeath();
        }
    }

    /// <summary>
    /// Sorting order -5 drops the sprite behind other renderers for the pelican death.
    /// </summary>
    public void PelicanDie()
    {
        if (_alive)
        {
            _alive = false;
            Invoke("setGravityFalse", 2.0f);
            _spriteAnimator.SetTrigger("AnimateDeathPelican");

            _boardAnimator.SetTrigger("AnimateDeath");
            Invoke("PlayDeathSound1", 0.86f);

            _spriteAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder = -5;

            TutorialManager.Instance.OnObstacleDeath();

            CheckScoreUponDeath();
        }

    }

    private void setGravityFalse()
    {
        _rigidbody.useGravity = false;
        _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, 0, _rigidbody.velocity.z);
    }
    #endregion

    #region Auxiliar Funcions

    /// <summary>
    /// Pauses time only when the surfer is dead.
    /// </summary>
    public void DeathPause()
    {
        if (!_alive)
        {
            Time.timeScale = 0;
        }
    }

    /// <summary>
    /// Positive when the surfer is ahead of the wave along x.
    /// </summary>
    public float GetDistanceToBreakingWave()
    {
        return transform.position.x - BreakingWave.transform.position.x;
    }

    /// <summary>
    /// Pausing is immediate, while resuming waits 3 seconds; each toggle while paused schedules
    /// another resume.
    /// </summary>
    public void PauseToggle()
    {
        if (Time.timeScale > 0)
        {
            Time.timeScale = 0;
        }
        else
        {
            Invoker.InvokeDelayed(SetRegularTimeScale, 3f);
        }
    }

    private void SetRegularTimeScale()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// On runs that are not the first, session counters are reset and, after 0.3 s, a new game or
    /// the tutorial starts by itself.
    /// </summary>
    private void OnLevelWasLoaded(int levelIndex)
    {
        if (!GameManager.Instance.IsFirstRun)
        {
            _powerupCount = 0;
            _sharkAvoidCount = 0;
            _propSpottingCount = new List<int>(new int[3]);
            _invincibleCollisionsCount = 0;
            _specialMoveCount = new List<int>(new int[3]);
            _magnetUsesCount = 0;
            _sessionValidDistance = 0;

            _uiController._mainMenuPanel.SetActive(false);
            _uiController._hudController.gameObject.SetActive(true);
            if (TutorialManager.Instance.IsBasicTutorialFinished)
            {
                Invoke("StartGame", 0.3f);
            }
            else
            {
                Invoke("RestartTutorial", 0.3f);
            }
        }
    }

    /// <summary>
    /// Pauses and shows the continue offer.
    /// </summary>
    private void ResgatePOP() {
        DeathPause();
        _uiController.ShowResgatePop();
    }

    public void RestartTutorial()
    {
        TutorialManager.Instance.StartTutorial();
    }

    /// <summary>
    /// Marks the next load as a first run, so OnLevelWasLoaded skips its auto-start.
    /// </summary>
    public void RestartGameToMainMenu()
    {
        TutorialManager.Instance.CancelInvokes();
        GameManager.Instance.IsFirstRun = true;
        TutorialManager.Instance.Interactive(false);
        UnityEngine.SceneManagement.SceneManager.LoadScene("empty");
        SetSharkMode(false);
    }

    /// <summary>
    /// Clears the first-run flag, so the reloaded scene starts a game on its own.
    /// </summary>
    public void RestartGame()
    {
        TutorialManager.Instance.CancelInvokes();
        GameManager.Instance.IsFirstRun = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene("empty");
    }

    #endregion

    #region Gesture Calls
    /// <summary>
    /// In the sky a left swipe triggers a backflip from 3 bonus points; on the wave it triggers a
    /// pipe from 4.
    /// </summary>
    public void OnSwipeLeft()
    {
        if (_insideSkyZone)
        {
            if (CurrentBonus == BonusController.BonusType.Backflip && CurrentBonusCount >= 3)
            {
                StartBackflip();
            }
        }
        else
        {
            // pipe
            if (CurrentBonus == BonusController.BonusType.Pipe && CurrentBonusCount >= 4)
            {
                StartPipe();
            }
        }
    }

    /// <summary>
    /// In the sky a right swipe triggers superman from 3 points; on the wave it triggers a cutback
    /// from 4, unless one is already running.
    /// </summary>
    public void OnSwipeRight()
    {
        if (_insideSkyZone)
        {
            if (CurrentBonus == BonusController.BonusType.Superman && CurrentBonusCount >= 3)
            {
                StartSuperman();
            }
        }
        else
        {
            if (CurrentBonus == BonusController.BonusType.Cutback && CurrentBonusCount >= 4 && !_isInCutbackMode)
            {
                StartCutback();
            }
        }
    }

    public void OnSwipeDown()
    {
    }

    /// <summary>
    /// During the item sequence a tap advances the QTE track, or after the second trick shows the
    /// next screen; then a 360 needs 3 bonus points in the sky.
    /// </summary>
    public void OnTapMove()
    {
        if (TutorialManager.Instance.IsItemSequenceTutorialStarted)
        {
            if (!IsSecondTrickActivation)
            {
                TutorialManager.Instance.ItemSequenceQteTrackController.OnTap();
            }
            else
            {
                TutorialManager.Instance.ShowItemSequenceScreen10();
            }
        }

        if (InsideSkyZone && CurrentBonus == BonusController.BonusType.Maneuver360 && CurrentBonusCount >= 3 && _insideSkyZone)
        {
            DoAerialTrick();
        }
    }

    #endregion

    #region Animations
    /// <summary>
    /// Both animators get the same trigger; unknown trick names do nothing.
    /// </summary>
    public void CallSurferAnimation(string trick)
    {
        switch (trick)
        {
            case "360":
                _boardAnimator.SetTrigger("Animate360");
                _spriteAnimator.SetTrigger("Animate360");
                break;
            case "Cutback":
                _boardAnimator.SetTrigger("AnimateCutback");
                _spriteAnimator.SetTrigger("AnimateCutback");
                break;
            case "Backflip":
                _boardAnimator.SetTrigger("AnimateBackflip");
                _spriteAnimator.SetTrigger("AnimateBackflip");
                break;
            case "Superman":
                _boardAnimator.SetTrigger("AnimateSuperman");
                _spriteAnimator.SetTrigger("AnimateSuperman");
                break;
        }
    }
    #endregion

    public bool CanRetry() {
        return TutorialManager.Instance.IsItemSequenceTutorialFinished && _haveContinue && _travelledDistance > 450;
    }

}
