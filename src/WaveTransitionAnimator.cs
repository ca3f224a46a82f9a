/*
 * When a collider tagged SurferBoard enters this trigger, fires Animate on this object's Animator
 * and on BreakingWave's Animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveTransitionAnimator : MonoBehaviour {

    [System.Serializable]
    public enum TransitionType { MediumToLarge, LargeToMedium };

    public TransitionType _type;

    private List<Animator> _animatorList;


    // Use this for initialization
    void Start () {
        _animatorList = new List<Animator>();
        _animatorList.Add(gameObject.GetComponent<Animator>());
        // Needs an active object named BreakingWave when Start runs, because Find returns null
        // otherwise.
        _animatorList.Add(GameObject.Find("BreakingWave").GetComponent<Animator>());



    }

    void OnTriggerEnter(Collider collider)
    {
        if(collider.gameObject.tag == "SurferBoard")
        {
            foreach (var animator in _animatorList)
            {
                animator.SetTrigger("Animate");
            }
        }
    }
}
