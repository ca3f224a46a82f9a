/*
 * Fires the Animate trigger after a random delay of 0 to 1 seconds from Start.
 */
using UnityEngine;

public class RandomAnimationStart : MonoBehaviour {

    private Animator _animator;
    
    void Start ()
    {
        _animator = gameObject.GetComponent<Animator>();
        Invoke("Animate", Random.value);
    }

    void Animate()
    {
        _animator.SetTrigger("Animate");
    }
}
