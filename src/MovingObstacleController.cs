/*
 * Starts the obstacle's animation when it becomes visible to a camera, with a random speed between
 * the limits unless both are left at 1.
 */
using UnityEngine;

public class MovingObstacleController : MonoBehaviour {
    public GameObject _animatorObject;
    public float _minSpeed = 1;
    public float _maxSpeed = 1;

    private Animator _animator;

    void Start()
    {
        _animator = _animatorObject.GetComponent<Animator>();
    }

    void OnBecameVisible()
    {
        if (_minSpeed != 1 || _maxSpeed != 1)
        {
            _animator.SetFloat("AnimationSpeed", Random.Range(_minSpeed, _maxSpeed));
        }
        _animator.SetTrigger("Animate");
    }
}
