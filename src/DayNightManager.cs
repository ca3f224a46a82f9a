/*
 * Runs a repeating day cycle. Update moves a position from 0 to 1 through the day and, at each
 * quarter, starts the next of four fades. Each fade starts the matching LightController fade,
 * fires its delegate and uses Invoke to schedule sun, moon or star changes. The scheduled events
 * only raise flags; Update then moves the sun or moon height over a third of the day. The single
 * instance survives scene loads: OnDeath pauses the cycle and records the light's progress, and
 * after the next scene loads Restart finds the new scene objects and replays the saved state.
 */
using UnityEngine;

public class DayNightManager : MonoBehaviour
{
    #region StaticManager implementation

    private static DayNightManager _instance;

    /// <summary>
    /// Creates a host object when no instance exists; Awake destroys any later instance so the
    /// first one stays.
    /// </summary>
    public static DayNightManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("GameManager");
                _instance = go.AddComponent<DayNightManager>();
            }

            return _instance;
        }
    }

    #endregion

    #region Public Fields

    public enum DayState
    {
        FadingToDay, FadingToEventide, FadingToNight, FadingToDawn, None
    }

    public delegate void SimpleDelegate();
    public SimpleDelegate OnFadeToEventide;
    public SimpleDelegate OnFadeToNight;
    public SimpleDelegate OnFadeToDawn;
    public SimpleDelegate OnFadeToDay;
    /// <summary>
    /// Length of one full cycle in seconds; every timing below is derived from it.
    /// </summary>
    public float _dayDuration;

    public LightController _lightController;

    public float _sunUpPos;
    public float _sunDownPos;
    public float _moonUpPos;
    public float _moonDownPos;

    public delegate void DayStateDelegate(DayState state, float lerpPos);
    /// <summary>
    /// Called by Restart with the saved state and lerp amount so listeners can jump straight to
    /// that point in the cycle.
    /// </summary>
    public DayStateDelegate SetSpecificFade;

    #endregion

    #region Private fields

    /// <summary>
    /// The fade in progress; Update checks it against the position so each fade starts only once
    /// per cycle.
    /// </summary>
    private DayState _currentState;
    private float _onDeathLerpAmount;

    private float _timePosition;
    private bool _paused;

    private StarsController _starsController;
    private bool _isStarsShowing;

    private GameObject _sun;
    private GameObject _moon;

    #region Animations

    private bool _animateSunset;
    private bool _animateSunrise;
    private bool _animateMoon;

    private float _sunPos;
    private float _moonPos;

    /// <summary>
    /// Shared by sunset and sunrise. They don't overlap because sunset ends about 0.39 of the way
    /// through the cycle and sunrise starts at about 0.56.
    /// </summary>
    private float _sunLerpIterator;
    private float _moonLerpIterator;

    #endregion

    #endregion

    public float TimePosition { get { return _timePosition; } }

    void Awake()
    {
        DontDestroyOnLoad(this);

        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (!_paused)
        {
            // For example, with _dayDuration 120 the position gains 1/120 per second, so each
            // quarter lasts 30 s.
            _timePosition += Time.deltaTime / _dayDuration;
            // Wrapping sets the position to exactly 0, which is the value that restarts eventide
            // from FadingToDay.
            if (_timePosition > 1f) _timePosition = 0f;

            if (_timePosition == 0f && _currentState == DayState.FadingToDay)
                FadeToEventide();
            else if (_timePosition > 0.25f && _currentState == DayState.FadingToEventide)
                FadeToNight();
            else if (_timePosition > 0.5f && _currentState == DayState.FadingToNight)
                FadeToDawn();
            else if (_timePosition > 0.75f && _currentState == DayState.FadingToDawn)
                FadeToDay();

            #region Animate Positions

            if (_animateSunset && _sun != null)
            {
                // The movement takes a third of the day: with _dayDuration 120 the sun moves for
                // 40 s.
                _sunLerpIterator += Time.deltaTime / (_dayDuration / 3f);
                _sunPos = Mathf.Lerp(_sunUpPos, _sunDownPos, _sunLerpIterator);

                var currentPosition = _sun.transform.localPosition;
                currentPosition.y = _sunPos;
                _sun.transform.localPosition = currentPosition;

                if (_sunLerpIterator >= 1f)
                {
                    _animateSunset = false;
                    _sunLerpIterator = 0f;
                }
            }

            if (_animateSunrise && _sun != null)
            {
                _sunLerpIterator += Time.deltaTime / (_dayDuration / 3f);
                _sunPos = Mathf.Lerp(_sunDownPos, _sunUpPos, _sunLerpIterator);

                var currentPosition = _sun.transform.localPosition;
                currentPosition.y = _sunPos;
                _sun.transform.localPosition = currentPosition;

                if (_sunLerpIterator >= 1f)
                {
                    _animateSunrise = false;
                    _sunLerpIterator = 0f;
                }
            }

            if (_animateMoon && _moon != null)
            {
                _moonLerpIterator += Time.deltaTime / (_dayDuration / 3f);
                _moonPos = Mathf.Lerp(_moonDownPos, _moonUpPos, _moonLerpIterator);

                var currentPosition = _moon.transform.localPosition;
                currentPosition.y = _moonPos;
                _moon.transform.localPosition = currentPosition;

                if (_moonLerpIterator >= 1f)
                {
                    _animateMoon = false;
                    _moonLerpIterator = 0f;
                }
            }

            #endregion
        }
    }

    void Start()
    {
        _moon = GameObject.Find("Moon");
        _sun = GameObject.Find("Sun");

        _starsController = GameObject.Find("Stars").GetComponent<StarsController>();

        _lightController.TransitionDuration = _dayDuration * 0.25f; // length == 1/4 of overall day length

        // Starts the cycle at eventide while the position is still 0.
        FadeToEventide();
    }

    /// <summary>
    /// After a scene load the scene references must be found again, including the light by name,
    /// before the saved state is replayed to the delegate and the light.
    /// </summary>
    void Restart()
    {
        _moon = GameObject.Find("Moon");
        _sun = GameObject.Find("Sun");

        _starsController = GameObject.Find("Stars").GetComponent<StarsController>();

        _lightController = GameObject.Find("Directional Light").GetComponent<LightController>();
        _lightController.TransitionDuration = _dayDuration * 0.25f; // length == 1/4 of overall day length

        SetSpecificFade(_currentState, _onDeathLerpAmount);
        _lightController.SetSpecificFade(_currentState, _onDeathLerpAmount);

        // Restores the star state recorded before the load.
        if (_isStarsShowing) ShowStars();
    }

    public void FadeToEventide()
    {
        // For example, with _dayDuration 180 the sun starts setting 10 s into eventide.
        Invoke("Sunset", _dayDuration / 18f);
        _currentState = DayState.FadingToEventide;
        _lightController.FadeToEventide(0f);

        OnFadeToEventide();
    }

    public void FadeToNight()
    {
        Invoke("AnimateMoon", _dayDuration / 18f);
        // The stars appear after the moon starts rising, because dividing by 10.6 gives a longer
        // delay than dividing by 18.
        Invoke("ShowStars", _dayDuration / 10.6f);
        _currentState = DayState.FadingToNight;
        _lightController.FadeToNight(0f);

        OnFadeToNight();
    }

    public void FadeToDawn()
    {
        Invoke("Sunrise", _dayDuration / 18f);
        Invoke("HideStars", _dayDuration / 9f);
        _currentState = DayState.FadingToDawn;
        _lightController.FadeToDawn(0f);

        OnFadeToDawn();
    }

    public void FadeToDay()
    {
        _currentState = DayState.FadingToDay;
        _lightController.FadeToDay(0f);

        OnFadeToDay();
    }

    #region Golden Hour Events

    private void Sunset()
    {
        _animateSunset = true;
    }

    private void Sunrise()
    {
        _animateSunrise = true;
    }

    private void AnimateMoon()
    {
        _animateMoon = true;
    }

    private void ShowStars()
    {
        _starsController.ShowStars();
        _isStarsShowing = true;
    }

    private void HideStars()
    {
        _starsController.HideStars();
        _isStarsShowing = false;
    }

    #endregion

    private void OnLevelWasLoaded(int levelIndex)
    {
        // The cycle resumes at once, and the scene references are refreshed by Restart 0.2 s
        // later.
        Invoke("Restart", 0.2f);
        _paused = false;
    }

    public void OnDeath()
    {
        _paused = true;
        // Saved for Restart, which replays the current state at this lerp amount.
        _onDeathLerpAmount = _lightController.LerpInterpolator;
    }
}
