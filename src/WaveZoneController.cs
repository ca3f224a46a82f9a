/*
 * Editor gizmo: a green wire box at this position, sized by the BoxCollider.
 */
using UnityEngine;

public class WaveZoneController : MonoBehaviour
{
  private void OnDrawGizmos()
  {
    Gizmos.color = Color.green;
    Gizmos.DrawWireCube(this.transform.position, this.gameObject.GetComponent<BoxCollider>().size);
  }
}
