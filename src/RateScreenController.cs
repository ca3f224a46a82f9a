/*
 * Hides the "bored" or "stoked" confirmation object named by an exact, case-sensitive string; any
 * other value is only logged.
 */
using UnityEngine;

public class RateScreenController : MonoBehaviour 
{
	public GameObject _bored;
	public GameObject _stoked;
	//Deactive confirm
	public void deactiveConfirm(string whichone)
	{
		if(whichone == "bored")
			_bored.SetActive(false);
		else if (whichone == "stoked")
			_stoked.SetActive(false);
		else
			Debug.Log(whichone);
	}
}
