/*
 * Makes a new sky segment continue the day-night state of the segment before it.
 * PreviousPartObject must be set before Start. Start copies the state and blend value of the sky,
 * back-wave and mountain controllers from the previous part. The mountains also apply the settings
 * that match the copied fading state, and nothing is copied when there is no previous part.
 */
using UnityEngine;

public class SkyPartController : MonoBehaviour
{
	/// <summary>
	/// This is assigned through PreviousPartObject and read only in Start, so setting it after
	/// Start has no effect.
	/// </summary>
	private GameObject _previousPartObject;
	public DayNightCycleController _skyDNCController;
	public DayNightCycleController _backWaveDNCController;
	public DayNightCycleHueController _mountainsDNCController;

	// Private vars
	private SkyPartController _previousPart;	
	private DayNightCycleController _previousSkyDNCController;
	private DayNightCycleController _previousBackWaveDNCController;
	private DayNightCycleHueController _previousMountainsDNCController;

	// Properties
	public GameObject PreviousPartObject {
		get {
			return _previousPartObject;
		}

		set {
			_previousPartObject = value;
		}
	}

	private void Start() {
		if(_previousPartObject != null)
		{
			_previousPart = _previousPartObject.GetComponent<SkyPartController>();

			_previousSkyDNCController = _previousPart._skyDNCController;
			_skyDNCController.CurrentState = _previousSkyDNCController.CurrentState;
			_skyDNCController.BlendInterpolator = _previousSkyDNCController.BlendInterpolator;

			_previousBackWaveDNCController = _previousPart._backWaveDNCController;
			_backWaveDNCController.CurrentState = _previousBackWaveDNCController.CurrentState;
			_backWaveDNCController.BlendInterpolator = _previousBackWaveDNCController.BlendInterpolator;

			_previousMountainsDNCController = _previousPart._mountainsDNCController;
			_mountainsDNCController.CurrentState = _previousMountainsDNCController.CurrentState;
			// Only the four fading states select settings. Any other state keeps the mountains'
			// current settings.
			switch(_mountainsDNCController.CurrentState)
			{
				case DayNightManager.DayState.FadingToEventide:
					_mountainsDNCController.SetEventideSettings();
				break;
				
				case DayNightManager.DayState.FadingToNight:
					_mountainsDNCController.SetNightSettings();
				break;
				
				case DayNightManager.DayState.FadingToDawn:
					_mountainsDNCController.SetDawnSettings();
				break;
				
				case DayNightManager.DayState.FadingToDay:
					_mountainsDNCController.SetDaySettings();
				break;
			}
			// The blend value is copied after the settings call, so the value left by this method
			// is the previous part's blend.
			_mountainsDNCController.BlendInterpolator = _previousMountainsDNCController.BlendInterpolator;
		}
	}
}
