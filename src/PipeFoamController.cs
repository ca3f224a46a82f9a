/*
 * Reacts to the "SurferBoard"-tagged collider crossing this 2D trigger. On entry it sets the
 * "AnimateTransparent" trigger and invokes the breaking wave's OnEnterBreakingWave event. On exit
 * it sets "AnimateOpaque" and invokes OnExitBreakingWave.
 */
using UnityEngine;

public class PipeFoamController : MonoBehaviour
{
    public BreakingWaveController _breakingWaveController;
    public Animator _animator;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "SurferBoard")
        {
            _animator.SetTrigger("AnimateTransparent");
            _breakingWaveController.OnEnterBreakingWave.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "SurferBoard")
        {
            _animator.SetTrigger("AnimateOpaque");
            _breakingWaveController.OnExitBreakingWave.Invoke();
        }
    }
}
