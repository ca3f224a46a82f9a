/*
 * Returns the Spine skeleton's bones and then its slots to their setup pose when OnIdleStart is
 * called.
 */
using Spine.Unity;
using UnityEngine;

public class SkeletonPoseResetter : MonoBehaviour
{
	public void OnIdleStart ()
	{
		gameObject.GetComponent<SkeletonRenderer> ().skeleton.SetBonesToSetupPose ();
		gameObject.GetComponent<SkeletonRenderer> ().skeleton.SetSlotsToSetupPose ();
	}
}
