/*
 * Shows a toggle's on or off state, either by firing animator triggers or by swapping two
 * graphics, depending on _animated. Start applies the Toggle's current isOn, and other controllers
 * call ToggleButton to keep the visual in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsToggleButtonController : MonoBehaviour
{
	public GameObject _offGraphic;
	public GameObject _onGraphic;
	public bool _animated;
	public Animator _animator;
	public string _onAnimString;
	public string _offAnimString;
	public Toggle _toggle;

	// Use this for initialization
	void Start ()
	{
		ToggleButton(_toggle.isOn);
	}
	
	public void SetOn()
	{
		if(_animated)
		{
			// In animated mode the two graphics are left untouched and only the named trigger is
			// set.
			_animator.SetTrigger(_onAnimString);
		}
		else
		{
			_onGraphic.SetActive(true);
			_offGraphic.SetActive(false);
		}
	}
	
	public void SetOff()
	{
		if(_animated)
		{
			_animator.SetTrigger(_offAnimString);
		}
		else
		{
			_offGraphic.SetActive(true);
			_onGraphic.SetActive(false);
		}
	}

	public void ToggleButton(bool active)
	{
		if(active)
			SetOn();
		else
			SetOff();
	}
}
