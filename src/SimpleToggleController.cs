/*
 * Restyles the Toggle it sits on when its state changes: it shows an optional graphic, lifts the
 * object by _onYOffset, and swaps its Graphic color. Start records the original position and color
 * before the first ToggleButton call, because both are restored later. When turned on, it also
 * makes this object the menu controller's element to move and hands the previous element to
 * SetTargetPosition.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleToggleController : MonoBehaviour {

	public GameObject _onGraphic;
	public float _onYOffset;
	public bool _changeOnColor;
	public Color _onColor;	
	public bool _changeOffColor;
	public Color _offColor;
	public MenuSettingAndPauseController _menuController;

	private Toggle _toggle;
	private Graphic _graphic;
	private Vector3 _originalPos;	
	private Color _originalColor;	
	private bool _offsetDone;

	// Use this for initialization
	void Start () {
		_toggle = gameObject.GetComponent<Toggle>();

		_originalPos = transform.localPosition;

		_graphic = gameObject.GetComponent<Graphic>();
		_originalColor = _graphic.color;

		ToggleButton(_toggle.isOn);

		if(GameManager.Instance.IsPerformingChallenge)
		{
			_toggle.interactable = false;
		}
	}

	public void ToggleButton(bool active)
	{
		if(_onGraphic != null)
		_onGraphic.SetActive(active);

		if(_onYOffset != 0)
		{
			if(active)
			{
				// _offsetDone keeps repeated on-calls from stacking. An offset of 10 lifts the
				// object by 10 once, not by 20 after two calls.
				if(!_offsetDone)
				{
					Vector3 temp = transform.localPosition;
					temp.y += _onYOffset;
					transform.localPosition = temp;
					_offsetDone = true;
				} 
			}
			else
			{
				transform.localPosition = _originalPos;
				_offsetDone = false;
			} 
		}

		if(_changeOnColor)
		{
			if(active)
			{
				_graphic.color = _onColor;
			}
			else
			{
				_graphic.color = _originalColor;
			}
		}

		// If both color flags are set, this block runs last and wins. Turning on then gives the
		// original color, and turning off gives _offColor.
		if(_changeOffColor)
		{
			if(active)
			{
				_graphic.color = _originalColor;
			}
			else
			{
				_graphic.color = _offColor;
			}
		}

		if(active)
		{
			if(_menuController)
			{
				if(_menuController._elementToMove)
				_menuController.SetTargetPosition(_menuController._elementToMove);
				_menuController._elementToMove = gameObject;
			}
		}

		
	}
}
