/*
 * Removes its game object once the feedback animation time has passed.
 */
using UnityEngine;

public class InvincibleFeedbackController : MonoBehaviour {
	public float _animTime = 0.542f;

	void Start()
	{
		Invoke("DestroyFeedback", _animTime);
	}

	void DestroyFeedback()
	{
		Destroy(this.gameObject);
	}

}
