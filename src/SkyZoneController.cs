/*
 * Draws a cyan wire box in the editor at the object's position, sized by its BoxCollider.
 */
using UnityEngine;

public class SkyZoneController : MonoBehaviour
{
	private void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<BoxCollider>().size);
	}
}
