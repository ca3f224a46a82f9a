/*
 * Plays the show or hide animation on every star animator in the list by firing the "AnimateShow"
 * or "AnimateHide" trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarsController : MonoBehaviour
{
	public List<Animator> _starAnimatorList;

	public void ShowStars()
	{
		foreach (Animator animator in _starAnimatorList)
		{
			animator.SetTrigger("AnimateShow");
		}
	}

	public void HideStars()
	{
		foreach (Animator animator in _starAnimatorList)
		{
			animator.SetTrigger("AnimateHide");
		}
	}
}
