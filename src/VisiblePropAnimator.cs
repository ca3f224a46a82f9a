/*
 * Fires this object's Animator trigger whenever any camera starts rendering it.
 */
using UnityEngine;

public class VisiblePropAnimator : MonoBehaviour {

    private Animator _animator;

    void Start () {
        // Cached once, so each visibility event reuses it.
        _animator = gameObject.GetComponent<Animator> ();
    }
    
    void OnBecameVisible() {
        _animator.SetTrigger("Animate");
    }
}
