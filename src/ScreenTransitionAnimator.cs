/*
 * Plays in and out animations for a UI screen and switches its buttons on or off. On enable it
 * triggers the in animation and optional sound unless auto-in is off. DisableScreen triggers the
 * out animation and deactivates the object after _outAnimTime. ScreenTransition waits out another
 * screen's out time, then hides it and shows this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenTransitionAnimator : MonoBehaviour
{
	public Animator _animator;
	public string 	_inAnim;
	public string 	_outAnim;
	public float 	_outAnimTime;
	
	public bool 	disableGameObject = true;
	public bool 	_disableAutoIn;
	public AudioClip _screenInSound;

	void OnEnable()
	{
		if (! _disableAutoIn)
		{
			_animator.SetTrigger(_inAnim);
			if(_screenInSound != null)
				SoundManager.Instance.PlayOneShot (_screenInSound);
		}

		// Buttons are re-enabled on every enable, even when auto-in is off.
		EnableDisableButton (true);
	}
	
	public void EnableScreen()
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			// OnEnable has already played the in animation and sound.
			if(!_disableAutoIn)
				return;
		}

		_animator.SetTrigger(_inAnim);
		
		if(_screenInSound != null)
			SoundManager.Instance.PlayOneShot (_screenInSound);

		EnableDisableButton (true);
	}
	
	public void DisableScreen()
	{
		
		_animator.SetTrigger(_outAnim);
		
		if (disableGameObject)
			Invoker.InvokeDelayed(DisableGO, _outAnimTime);

		EnableDisableButton (false);
	}
	
	private void DisableGO()
	{
		gameObject.SetActive(false);
	}
	
	public void ScreenTransition(ScreenTransitionAnimator previous)
	{
		previous.EnableDisableButton (false);
		
		Invoker.InvokeDelayed(previous.DisableGO, previous._outAnimTime);
		Invoker.InvokeDelayed(EnableScreen, previous._outAnimTime);
	}

	public void EnableDisableButton(bool enable)
	{
        Button[] buttons = gameObject.GetComponentsInChildren<Button>();

		foreach(Button b in buttons)
			b.interactable = enable;
	}

}
