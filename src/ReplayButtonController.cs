/*
 * Hides its own object in Awake. While the object is enabled, Update keeps _cameraImage visible
 * exactly when the toggle is off.
 */
using UnityEngine;
using I2.Loc;

public class ReplayButtonController : MonoBehaviour {

    public GameObject _cameraImage;

	private UnityEngine.UI.Toggle _toggle;
	
	void Awake ()
	{
		_toggle = gameObject.GetComponent< UnityEngine.UI.Toggle >();
		// Deactivated right after the Toggle is cached, so Update does not run until other code
		// enables the object.
		gameObject.SetActive(false);
	}
	
	void OnDestroy ()
	{
	}

	void OnEnable()
	{
	}

	void Update () {
		// Each branch changes the image only when it disagrees with the toggle, avoiding a
		// SetActive call every frame.
		if (_toggle.isOn && _cameraImage.activeSelf == true)
        {
			_cameraImage.SetActive(false);
		}
        else if(!_toggle.isOn && !_cameraImage.activeSelf)
        {
            _cameraImage.SetActive(true);
        }
	}

	public void ToggleAction( bool active )
    {
	}
	
	private void RecordingFailedToStartEvent (string error)
	{
		_toggle.isOn = false;
	}
	
	private void RecordingStartedEvent ()
	{
		Debug.Log( "Recording Started!");
	}
}
