/*
 * Keeps the day-night look continuous across beach segments. When a segment starts, its top and
 * bottom day-night controllers copy the current state and blend position from the previous
 * segment.
 */
using UnityEngine;

public class BeachPartController : MonoBehaviour
{
	DayNightCycleController _previousTopDNCController;
	DayNightCycleController _previousBottonDNCController;


	public DayNightCycleController _topDNCController;
	public DayNightCycleController _bottonDNCController;
	
	private GameObject _previousPartObject;
	private BeachPartController _previousPart;	
	
	/// <summary>
	/// Must be assigned before this segment's Start runs, or the segment keeps its own default
	/// day-night state.
	/// </summary>
	public GameObject PreviousPartObject { get {return _previousPartObject;} set {_previousPartObject = value;} }

	// CODE
	void Start ()
	{
		// The first segment has no predecessor and is left as it is.
		if (_previousPartObject != null)
		{
			_previousPart = _previousPartObject.GetComponent<BeachPartController>();
			_previousTopDNCController = _previousPart._topDNCController;
			_topDNCController.CurrentState = _previousTopDNCController.CurrentState;
			_topDNCController.BlendInterpolator = _previousTopDNCController.BlendInterpolator;
			
			_previousBottonDNCController = _previousPart._bottonDNCController;
			_bottonDNCController.CurrentState = _previousBottonDNCController.CurrentState;
			_bottonDNCController.BlendInterpolator = _previousBottonDNCController.BlendInterpolator;	
		}
	}
	
}
