/*
 * Holds inspector data for one screen: a level number, an active flag and a tutorial flag, with no
 * behaviour of its own.
 */
using UnityEngine;

public class ScreenUnlockController : MonoBehaviour {

	public int enableLevel;

	public bool active;

    public bool isTutorial;


}
