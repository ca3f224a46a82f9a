/*
 * Each frame moves this object's x to halfway between the sun's x and the camera's x, keeping its
 * own y and z.
 */
using UnityEngine;
using System.Collections.Generic;

public class SunReflectionController : MonoBehaviour
{
	public Transform _sunTransform;
	public Transform _cameraTransform;
	public List<ParticleSystem> _particlesList;

	private ParticleSystem.Particle[] m_Particles;
	
	private void Update() {
		Vector3 newPos = transform.position;
		// Example: with the sun at x 10 and the camera at x 2, the object moves to x 6.
		newPos.x = Vector3.Lerp(_sunTransform.position, _cameraTransform.position, 0.5f).x;
		transform.position = newPos;
	}
}
