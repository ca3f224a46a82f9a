/*
 * Slides this RectTransform sideways so that one of six menu screens is centred. The targets are
 * multiples of _itemsDistance: Missions +d, Settings 0, Languages -d, Tutorial -2d, Statistics -3d
 * and Credits -4d. Each public GoTo method raises its own flag and clears the other five. Update
 * then eases localPosition.x toward the raised flag's target with SmoothDamp, using real elapsed
 * time so the motion ignores Time.timeScale. A flag clears itself once x equals its target
 * exactly.
 */
using UnityEngine;
using System.Collections.Generic;

public class PauseScrollController : MonoBehaviour {

    public Canvas _canvaScreen;
    public List<RectTransform> _screensMenu;
    /// <summary>
    /// The gap between neighbouring screen positions. With the default 1600, Credits sits at x =
    /// -6400.
    /// </summary>
    public float _itemsDistance = 1600f;

    private RectTransform _transform;
    /// <summary>
    /// Frame time from realtimeSinceStartup. The first frame measures from 0, so its delta is the
    /// whole time since startup.
    /// </summary>
    private float _realDeltaTime;
	private float _realTimeLastFrame;
    private bool _goingToMissions;
    private bool _goingToSettings;
    private bool _goingToLanguages;
    private bool _goingToTutorial;
    private bool _goingToCredits;
    private bool _goingToStatistics;
    /// <summary>
    /// One velocity is shared by all six targets. Switching target mid-slide keeps the current
    /// speed, so the motion stays smooth.
    /// </summary>
    private float _currentVelocity;
    private float test;
	
	// Use this for initialization
	void Start () 
    {
        _transform = gameObject.GetComponent<RectTransform>();
        foreach (RectTransform screen in _screensMenu)
        {
            // Each screen is stretched to the canvas width and keeps its own height, so screens
            // line up with the spacing.
            screen.sizeDelta = new Vector2(_canvaScreen.GetComponent<RectTransform>().sizeDelta.x, screen.sizeDelta.y);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The last frame's time is stored after the delta is taken. That order keeps each delta
        // equal to one real frame.
        _realDeltaTime = Time.realtimeSinceStartup - _realTimeLastFrame;
		_realTimeLastFrame = Time.realtimeSinceStartup;
            

		if (_goingToMissions == true)
        {
            Vector3 position = _transform.localPosition;

            position.x = Mathf.SmoothDamp(position.x, _itemsDistance, ref _currentVelocity,
                0.2f, float.PositiveInfinity, _realDeltaTime);
            _transform.localPosition = position;

            // Exact float comparison: the flag, and the SmoothDamp calls each frame, stay active
            // until SmoothDamp returns the target itself.
            if (_transform.localPosition.x == _itemsDistance )
            {
                _goingToMissions = false;
            }
        }

        if ( _goingToSettings == true)
        {
            Vector3 position = _transform.localPosition;

            position.x = Mathf.SmoothDamp(position.x, 0, ref _currentVelocity,
                0.2f, float.PositiveInfinity, _realDeltaTime);
            _transform.localPosition = position;

            if (_transform.localPosition.x == 0)
            {
                _goingToSettings = false;
            }
        }
        
        if (_goingToLanguages == true)
        {
            Vector3 position = _transform.localPosition;

            position.x = Mathf.SmoothDamp(position.x, -_itemsDistance, ref _currentVelocity,
                0.2f, float.PositiveInfinity, _realDeltaTime);
            _transform.localPosition = position;

            if (_transform.localPosition.x == -_itemsDistance)
            {
                _goingToLanguages = false;
            }
        }

        if (_goingToTutorial == true)
        {
            Vector3 position = _transform.localPosition;

            position.x = Mathf.SmoothDamp(position.x, -2*_itemsDistance, ref _currentVelocity,
                0.2f, float.PositiveInfinity, _realDeltaTime);
            _transform.localPosition = position;

            if (_transform.localPosition.x == -2*_itemsDistance)
            {
                _goingToTutorial = false;
            }
        }

        if (_goingToStatistics == true)
        {
            Vector3 position = _transform.localPosition;

            position.x = Mathf.SmoothDamp(position.x, - 3*_itemsDistance, ref _currentVelocity,
                0.2f, float.PositiveInfinity, _realDeltaTime);
            _transform.localPosition = position;

            if (_transform.localPosition.x == - 3*_itemsDistance)
            {
                _goingToStatistics = false;
            }
        }

		if (_goingToCredits == true)
        {
            Vector3 position = _transform.localPosition;

            position.x = Mathf.SmoothDamp(position.x, - 4 * _itemsDistance, ref _currentVelocity,
                0.2f, float.PositiveInfinity, _realDeltaTime);
            _transform.localPosition = position;

            if (_transform.localPosition.x == - 4 * _itemsDistance)
            {
                _goingToCredits = false;
            }
        }
   }

    /// <summary>
    /// Clearing the other flags first means only one block in Update moves the transform, so two
    /// targets never fight over the shared velocity.
    /// </summary>
    public void GoToMissions()
    {
        _goingToSettings = false;
        _goingToLanguages = false;
        _goingToTutorial = false;
        _goingToCredits = false;
        _goingToStatistics = false;
        _goingToMissions = true;
    }

    public void GoToSettings()
    {
        _goingToMissions = false;
        _goingToLanguages = false;
        _goingToTutorial = false;
        _goingToCredits = false;
        _goingToStatistics = false;
        _goingToSettings = true;
    }

    public void GoToLanguage()
    {
        _goingToMissions = false;
        _goingToSettings = false;
        _goingToTutorial = false;
        _goingToCredits = false;
        _goingToStatistics = false;
        _goingToLanguages = true;
    }

    public void GoToTutorial()
    {
        _goingToMissions = false;
        _goingToSettings = false;
        _goingToLanguages = false;
        _goingToCredits = false;
        _goingToStatistics = false;
        _goingToTutorial = true;
    }

    public void GoToCredits()
    {
        _goingToMissions = false;
        _goingToSettings = false;
        _goingToLanguages = false;
        _goingToTutorial = false;
        _goingToStatistics = false;
        _goingToCredits = true;
    }
    
    public void GoToStatistics()
    {
        _goingToMissions = false;
        _goingToSettings = false;
        _goingToLanguages = false;
        _goingToTutorial = false;
        _goingToCredits = false;
        _goingToStatistics = true;
    }


}
