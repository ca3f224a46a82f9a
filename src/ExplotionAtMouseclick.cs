/*
 * Pushes every rigidbody that existed at startup away from the point under a left mouse click, so
 * bodies spawned later are never affected.
 */
using UnityEngine;

public class ExplotionAtMouseclick : MonoBehaviour
{
	private Rigidbody[] rigidbodies;
	public float force;
	public float radius;
	// Use this for initialization
	void Start () 
	{
		rigidbodies = (Rigidbody[])FindObjectsOfType(typeof(Rigidbody));
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButtonDown (0))
		{
			Vector3 clickPos = Input.mousePosition;
			clickPos.z = transform.position.z;
			Vector3 explodePos = Camera.main.ScreenToWorldPoint(clickPos);
			
			foreach(Rigidbody obj in rigidbodies) 
			{
				obj.AddExplosionForce(force, explodePos, radius);
			}
		}
	}
}
