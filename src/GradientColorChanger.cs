/*
 * Component with empty Start and Update, so attaching it has no effect.
 */
using UnityEngine;

public class GradientColorChanger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
