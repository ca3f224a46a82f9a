/*
 * Blends a Light's color toward one of four phase colors. A Fade call snapshots the current color
 * as the start, sets the target and a starting blend position, and LateUpdate advances that
 * position by deltaTime over TransitionDuration, then stops and resets it to zero once it reaches
 * 1.
 */
using UnityEngine;

public class LightController : MonoBehaviour {

	public Color _eventideColor;
	public Color _nightColor;
	public Color _dawnColor;
	public Color _dayColor;

	private float _transitionDuration;
	private Light _light;
	private Color _currentColor;
	private Color _desiredColor;
	private bool _transitionToNext;
	private float _lerpInterpolator;

	public float TransitionDuration
	{
		get {
			return _transitionDuration;
		}
		set {
			this._transitionDuration = value;
		}
	}

	public float LerpInterpolator
	{
		get {
			return _lerpInterpolator;
		}
	}

	void Awake()
	{
		_light = this.gameObject.GetComponent<Light>();
		_transitionToNext = false;
		_lerpInterpolator = 0;
	}

	void LateUpdate()
	{
		if (_transitionToNext)
		{
			// With a duration of 4 seconds each second adds 0.25, so starting at 0.5 the fade ends
			// after 2 seconds; a zero duration makes the float step infinite and Clamp01 finishes
			// it at once.
			_lerpInterpolator = Mathf.Clamp01(_lerpInterpolator + (1 / _transitionDuration) * Time.deltaTime);
			_light.color = Color.Lerp(_currentColor, _desiredColor, _lerpInterpolator);

			// The exact comparison works because Clamp01 returns exactly 1 at the top.
			if (_lerpInterpolator == 1)
			{
				_transitionToNext = false;
				_lerpInterpolator = 0;
			}
		}
	}

	public void FadeToEventide(float lerpPos)
	{
		_currentColor = _light.color;
		_desiredColor = _eventideColor;
		_lerpInterpolator = lerpPos;
		_transitionToNext = true;
	}

	public void FadeToNight(float lerpPos)
	{
		_currentColor = _light.color;
		_desiredColor = _nightColor;
		_lerpInterpolator = lerpPos;
		_transitionToNext = true;
	}

	public void FadeToDawn(float lerpPos)
	{
		_currentColor = _light.color;
		_desiredColor = _dawnColor;
		_lerpInterpolator = lerpPos;
		_transitionToNext = true;
	}

	public void FadeToDay(float lerpPos)
	{
		_currentColor = _light.color;
		_desiredColor = _dayColor;
		_lerpInterpolator = lerpPos;
		_transitionToNext = true;
	}

	/// <summary>
	/// Resumes a fade partway along; states other than the four fading ones only change the blend
	/// position.
	/// </summary>
	public void SetSpecificFade(DayNightManager.DayState state, float lerpPos)
	{
		_lerpInterpolator = lerpPos;

		switch (state)
		{
			case DayNightManager.DayState.FadingToEventide:
				FadeToEventide(lerpPos);
				break;
			case DayNightManager.DayState.FadingToNight:
				FadeToNight(lerpPos);
				break;
			case DayNightManager.DayState.FadingToDawn:
				FadeToDawn(lerpPos);
				break;
			case DayNightManager.DayState.FadingToDay:
				FadeToDay(lerpPos);
				break;
		}
	}
}
