using UnityEngine;

public class DayNightCycleController : MonoBehaviour 
{    
	#region Properties

	[System.Serializable]
	public class TimeColorSettings
	{
		public Color _topColor = Color.white;
		public Color _bottonColor = Color.white;
	}

	public TimeColorSettings _dayTimeSettings;
	public TimeColorSettings _eventideTimeSettings;
	public TimeColorSettings _nightTimeSettings;
	public TimeColorSettings _dawnTimeSettings;

	// Time transition variables
	private float _transitionDuration;

	// Day night manager instance
	private DayNightManager _manager;

	// Sky material
	private Material _material;

	// Blend player
	private float _blendInterpolator;

	// Current day state, this controls the day cycle
	private DayNightManager.DayState _currentState;

	#endregion

	#region Accessors

	public float TransitionDuration { get { return _transitionDuration; } set { _transitionDuration = value; } }
	public DayNightManager.DayState CurrentState { get { return _currentState; } set { _currentState = value; } }
	public float BlendInterpolator { get { return _blendInterpolator; } set { _blendInterpolator = value; } }

	#endregion

	#region Methods

	void Awake()
	{
		// Get day night manager instance
		_manager = DayNightManager.Instance;

		// Register to day state events
		_manager.OnFadeToEventide +=  FadeToEventide;
		_manager.OnFadeToNight += FadeToNight;
		_manager.OnFadeToDawn += FadeToDawn;
		_manager.OnFadeToDay += FadeToDay;
		_manager.SetSpecificFade += SetSpecificFade;

		// Get sky material
		_material = gameObject.GetComponent<Renderer>().material;

		// Reset blend
		_blendInterpolator = 0;

		// Initialize current day state, as none
		_currentState = DayNightManager.DayState.None;

		// Get transition duration
		TransitionDuration = _manager._dayDuration * 0.25f;

	}

	void OnDestroy()
	{
		// Deregister from day state events
		_manager.OnFadeToEventide -=  FadeToEventide;
		_manager.OnFadeToNight -= FadeToNight;
		_manager.OnFadeToDawn -= FadeToDawn;
		_manager.OnFadeToDay -= FadeToDay;
		_manager.SetSpecificFade -= SetSpecificFade;

		// Destroy the material copy made in Awake
		Destroy(_material);
	}
	
	void LateUpdate() 
	{
		switch(_currentState)
		{
		case DayNightManager.DayState.FadingToEventide:
			
			// Blend to Eventide state
			_blendInterpolator = Mathf.Clamp01(_blendInterpolator + (1/_transitionDuration * Time.deltaTime));				
			_material.SetColor("_Color", Color.Lerp(_dayTimeSettings._topColor, _eventideTimeSettings._topColor, _blendInterpolator));
			_material.SetColor("_Color2", Color.Lerp(_dayTimeSettings._bottonColor, _eventideTimeSettings._bottonColor, _blendInterpolator));

			// Enter night if blend interpolator is 1
			if(_blendInterpolator == 1)
				FadeToNight();

			break;

		case DayNightManager.DayState.FadingToNight:

			// Blend to Night state
			_blendInterpolator = Mathf.Clamp01(_blendInterpolator + (1/_transitionDuration * Time.deltaTime));				
			_material.SetColor("_Color", Color.Lerp(_eventideTimeSettings._topColor, _nightTimeSettings._topColor, _blendInterpolator));
			_material.SetColor("_Color2", Color.Lerp(_eventideTimeSettings._bottonColor, _nightTimeSettings._bottonColor, _blendInterpolator));

			// Enter Dawn if blend interpolator is 1
			if(_blendInterpolator == 1)
				FadeToDawn();

			break;

		case DayNightManager.DayState.FadingToDawn:

			// Blend to Dawn state
			_blendInterpolator = Mathf.Clamp01(_blendInterpolator + (1/_transitionDuration * Time.deltaTime));				
			_material.SetColor("_Color", Color.Lerp(_nightTimeSettings._topColor, _dawnTimeSettings._topColor, _blendInterpolator));
			_material.SetColor("_Color2", Color.Lerp(_nightTimeSettings._bottonColor, _dawnTimeSettings._bottonColor, _blendInterpolator));

			// Enter Day if blend interpolator is 1
			if(_blendInterpolator == 1)
				FadeToDay();

			break;

		case DayNightManager.DayState.FadingToDay:

			// Blend to Day state
			_blendInterpolator = Mathf.Clamp01(_blendInterpolator + (1/_transitionDuration * Time.deltaTime));				
			_material.SetColor("_Color", Color.Lerp( _dawnTimeSettings._topColor, _dayTimeSettings._topColor, _blendInterpolator));
			_material.SetColor("_Color2", Color.Lerp(_dawnTimeSettings._bottonColor, _dayTimeSettings._bottonColor, _blendInterpolator));

			// Enter eventide if blend interpolator is 1
			if(_blendInterpolator == 1)
				FadeToEventide();

			break;
		}
	}
	
	public void FadeToEventide()
	{
		if(gameObject.name == "gradient_overlay")
		{
			Debug.Log("COCO!");
		}
		_currentState = DayNightManager.DayState.FadingToEventide;
		_blendInterpolator = 0;
	}
	
	public void FadeToNight()
	{
		_currentState = DayNightManager.DayState.FadingToNight;
		_blendInterpolator = 0;
	}

	public void FadeToDawn()
	{
		_currentState = DayNightManager.DayState.FadingToDawn;
		_blendInterpolator = 0;
	}
	
	public void FadeToDay()
	{
		_currentState = DayNightManager.DayState.FadingToDay;
		_blendInterpolator = 0;
	}

	/// <summary>
	/// Sets the specific color and fade state
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="lerpPos">Lerp position.</param>
	public void SetSpecificFade(DayNightManager.DayState state, float lerpPos)
	{
		_currentState = state;
		_blendInterpolator = lerpPos;
	}

	#endregion

}
