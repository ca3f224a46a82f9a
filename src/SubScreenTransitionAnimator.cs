/*
 * Shows a sub-screen with its in animation, and hides it by playing the out animation and
 * deactivating the object _outAnimTime seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubScreenTransitionAnimator : MonoBehaviour
{
    public Animator _parentAnimator;
    public Animator _animator;
	public string 	_inAnim;
	public string 	_outAnim;
	public float 	_outAnimTime;
	
	public void EnableScreen()
	{
		gameObject.SetActive(true);
		CancelInvoke("DisableGO");
		
		_animator.SetTrigger(_inAnim);
	}
	
	public void DisableScreen()
	{
		
		_animator.SetTrigger(_outAnim);
		
		Invoke("DisableGO", _outAnimTime);
	}
	
	private void DisableGO()
	{
		gameObject.SetActive(false);
	}
}
