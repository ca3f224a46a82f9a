/*
 * Draws the zone's box collider size as a red wireframe cube at the object's position in the scene
 * view.
 */
using UnityEngine;

public class DeathZoneController : MonoBehaviour 
{      
	#region Methods

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<BoxCollider>().size);
	}

	#endregion
}
