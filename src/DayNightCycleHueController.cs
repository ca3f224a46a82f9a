/*
 * Moves a material between two hue, saturation and luminance slots to follow the day cycle driven
 * by DayNightManager. Awake subscribes to the manager's four fade events and to SetSpecificFade,
 * takes the renderer's material and makes each stage last a quarter of the day; OnDestroy
 * unsubscribes. Each FadeTo method loads the slots for its stage and resets the blend to 0.
 * LateUpdate advances the blend and calls the next FadeTo itself when it reaches 1, so the cycle
 * day, eventide, night, dawn, day keeps running without further events.
 */
using UnityEngine;

public class DayNightCycleHueController : MonoBehaviour 
{    
	#region Properties

	[System.Serializable]
	public class TimeHueSettings
	{
		/// <summary>
		/// Written into the material's _Tex1 or _Tex2 hue, saturation and luminance parameters,
		/// depending on the stage.
		/// </summary>
		public float _hue;
		public float _saturation = 1.0f;
		public float _luminance = 1.0f;
	}

	public TimeHueSettings _dayTimeSettings;
	public TimeHueSettings _eventideTimeSettings;
	public TimeHueSettings _nightTimeSettings;
	public TimeHueSettings _dawnTimeSettings;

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

	/// <summary>
	/// Awake sets it to a quarter of _dayDuration, so the four stages together last one day, e.g. a
	/// 40 s day gives 10 s per stage.
	/// </summary>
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

	/// <summary>
	/// Unsubscribing means the manager's events no longer call this component after it is
	/// destroyed.
	/// </summary>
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
		// In DayState.None, the state Awake sets, nothing is written until an event or
		// SetSpecificFade arrives.
		switch(_currentState)
		{
		// Each frame the blend rises by deltaTime divided by the stage duration: 10 s stages at
		// 0.02 s frames add 0.002, so about 500 frames to reach 1. Clamp01 returns exactly 1 on
		// the last step, which keeps the == 1 test exact.
		case DayNightManager.DayState.FadingToEventide:
			
			// Blend to Eventide state
			_blendInterpolator = Mathf.Clamp01(_blendInterpolator + (1/_transitionDuration * Time.deltaTime));				
			_material.SetFloat("_Blend", _blendInterpolator);

			// Enter night if blend interpolator is 1
			if(_blendInterpolator == 1)
				FadeToNight();

			break;

		case DayNightManager.DayState.FadingToNight:

			// Blend to Night state
			_blendInterpolator = Mathf.Clamp01(_blendInterpolator + (1/_transitionDuration * Time.deltaTime));				
			// The blend is inverted here: eventide ended with _Blend at 1, and night starts at 1 -
			// 0 = 1, so the material value carries on without a jump and falls to 0.
			_material.SetFloat("_Blend", 1.0f - _blendInterpolator);

			// Enter Dawn if blend interpolator is 1
			if(_blendInterpolator == 1)
				FadeToDawn();

			break;

		case DayNightManager.DayState.FadingToDawn:

			// Blend to Dawn state
			_blendInterpolator = Mathf.Clamp01(_blendInterpolator + (1/_transitionDuration * Time.deltaTime));				
			// Dawn counts upward again, starting from the 0 that night ended on.
			_material.SetFloat("_Blend", _blendInterpolator);

			// Enter Day if blend interpolator is 1
			if(_blendInterpolator == 1)
				FadeToDay();

			break;

		case DayNightManager.DayState.FadingToDay:

			// Blend to Day state
			_blendInterpolator = Mathf.Clamp01(_blendInterpolator + (1/_transitionDuration * Time.deltaTime));				
			// Day counts down like night, starting from the 1 that dawn left.
			_material.SetFloat("_Blend", 1.0f - _blendInterpolator);

			// Enter eventide if blend interpolator is 1
			if(_blendInterpolator == 1)
				FadeToEventide();

			break;
		}
	}

	/// <summary>
	/// Day goes in _Tex1 and eventide in _Tex2, for a _Blend that rises from 0 to 1.
	/// </summary>
	public void SetEventideSettings()
	{
		_material.SetFloat("_Tex1HueShift", _dayTimeSettings._hue);
		_material.SetFloat("_Tex1Sat", _dayTimeSettings._saturation);
		_material.SetFloat("_Tex1Lum", _dayTimeSettings._luminance);
		
		_material.SetFloat("_Tex2HueShift", _eventideTimeSettings._hue);
		_material.SetFloat("_Tex2Sat", _eventideTimeSettings._saturation);
		_material.SetFloat("_Tex2Lum", _eventideTimeSettings._luminance);
	}
	
	public void FadeToEventide()
	{
		SetEventideSettings();

		_currentState = DayNightManager.DayState.FadingToEventide;
		_blendInterpolator = 0;
	}

	/// <summary>
	/// Eventide is written to _Tex2 again, with the values the previous stage ended on, and night
	/// goes into _Tex1, for a _Blend that falls from 1 to 0.
	/// </summary>
	public void SetNightSettings()
	{
		_material.SetFloat("_Tex2HueShift", _eventideTimeSettings._hue);
		_material.SetFloat("_Tex2Sat", _eventideTimeSettings._saturation);
		_material.SetFloat("_Tex2Lum", _eventideTimeSettings._luminance);
		
		_material.SetFloat("_Tex1HueShift", _nightTimeSettings._hue);
		_material.SetFloat("_Tex1Sat", _nightTimeSettings._saturation);
		_material.SetFloat("_Tex1Lum", _nightTimeSettings._luminance);
	}

	public void FadeToNight()
	{
		SetNightSettings();

		_currentState = DayNightManager.DayState.FadingToNight;
		_blendInterpolator = 0;
	}

	/// <summary>
	/// Night stays in _Tex1, where night ended with _Blend at 0, and dawn goes into _Tex2.
	/// </summary>
	public void SetDawnSettings()
	{
		_material.SetFloat("_Tex1HueShift", _nightTimeSettings._hue);
		_material.SetFloat("_Tex1Sat", _nightTimeSettings._saturation);
		_material.SetFloat("_Tex1Lum", _nightTimeSettings._luminance);
		
		_material.SetFloat("_Tex2HueShift", _dawnTimeSettings._hue);
		_material.SetFloat("_Tex2Sat", _dawnTimeSettings._saturation);
		_material.SetFloat("_Tex2Lum", _dawnTimeSettings._luminance);
	}
	
	public void FadeToDawn()
	{
		SetDawnSettings();

		_currentState = DayNightManager.DayState.FadingToDawn;
		_blendInterpolator = 0;
	}

	/// <summary>
	/// Dawn stays in _Tex2 and day goes into _Tex1, mirroring SetNightSettings.
	/// </summary>
	public void SetDaySettings()
	{
		_material.SetFloat("_Tex2HueShift", _dawnTimeSettings._hue);
		_material.SetFloat("_Tex2Sat", _dawnTimeSettings._saturation);
		_material.SetFloat("_Tex2Lum", _dawnTimeSettings._luminance);
		
		_material.SetFloat("_Tex1HueShift", _dayTimeSettings._hue);
		_material.SetFloat("_Tex1Sat", _dayTimeSettings._saturation);
		_material.SetFloat("_Tex1Lum", _dayTimeSettings._luminance);
	}
	
	public void FadeToDay()
	{
		SetDaySettings();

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
		// Lets the manager enter a stage partway through, e.g. FadingToNight at 0.5; the switch
		// below loads the slots for that stage.
		_currentState = state;
		_blendInterpolator = lerpPos;

		// None, or any state not listed, loads no slots, and LateUpdate then leaves the material
		// unchanged.
		switch (state)
		{

		case DayNightManager.DayState.FadingToEventide:

			SetEventideSettings();
			break;

		case DayNightManager.DayState.FadingToNight:

			SetNightSettings();
			break;

		case DayNightManager.DayState.FadingToDawn:

			SetDawnSettings();
			break;

		case DayNightManager.DayState.FadingToDay:

			SetDaySettings();
			break;
				
		}
	}

	#endregion

}
