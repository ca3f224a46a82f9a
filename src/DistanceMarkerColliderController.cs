/*
 * Trigger for a distance marker: when an object tagged SurferBoard enters, the current surfer's
 * HUD shows either the death-marker or the high-score message, depending on _type.
 */
using UnityEngine;

public class DistanceMarkerColliderController : MonoBehaviour  {

	[System.Serializable]
	public enum MarkerType
	{
		Death,
		HighScore
	}
	
	
	#region Properties
	
	public MarkerType _type;
	
	#endregion
	
	#region Methods
	
	// Monotask
	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == "SurferBoard")
		{
			if(_type == MarkerType.Death)
				GameManager.Instance.CurrentSurfer._uiController._hudController.ShowDeathMarkerMsg();
			else
				GameManager.Instance.CurrentSurfer._uiController._hudController.ShowHighScoreMarkerMsg();
		}
	}
	
	#endregion
}
