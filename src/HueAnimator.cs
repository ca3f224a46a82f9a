/*
 * Cycles the material's _HueShift from 0 toward 360 at 50 per second, about one loop every 7.2
 * seconds, restarting at 0 on reaching 360.
 */
using UnityEngine;

public class HueAnimator : MonoBehaviour
{
	private Material _material;
	private float _currentHue;
	// Use this for initialization
	void Start ()
	{
		_material = GetComponent<Renderer> ().material;
		_currentHue = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		_currentHue = Mathf.Clamp(_currentHue + 50 * Time.deltaTime, 0, 360);
		if (_currentHue == 360)
			_currentHue = 0;
		_material.SetFloat ("_HueShift", _currentHue);
	}
}
