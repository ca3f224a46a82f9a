/*
 * Drives one quick-time button as the surfer board passes through its 3D trigger. Entry applies
 * the interactable animation and colours, and OnTap marks success with the OK colours. Leaving
 * without a tap applies the fail look and reports OnTapFail to the tutorial's QTE track
 * controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class QteButtonController : MonoBehaviour
{
    public List<SpriteRenderer> _areaStrokesList;
    public SpriteRenderer _bg;
    public Color _strokeInteractableColor;
    public Color _bgInteractableColor;

    public Color _strokeOkColor;
    public Color _bgOkColor;

    public Color _strokeFailColor;
    public Color _bgFailColor;

    Animator _animator;
    /// <summary>
    /// Set by OnTap and read on trigger exit. It is cleared only through the Tapped setter, so a
    /// reused button stays tapped until something resets it.
    /// </summary>
    bool _tapped;

    void Awake()
    {
        _animator = gameObject.GetComponent<Animator>();
    }

    public bool Tapped
    {
        get
        {
            return _tapped;
        }
        set
        {
            _tapped = value;
        }
    }

    public void OnTap()
    {
        _tapped = true;
        _animator.SetTrigger("AnimateOk");

        foreach(SpriteRenderer sprite in _areaStrokesList)
        {
            sprite.color = _strokeOkColor;
        }

        _bg.color = _bgOkColor;
    }

    /// <summary>
    /// These are 3D physics callbacks, so they fire only with 3D colliders and rigidbodies, not 2D
    /// ones.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "SurferBoard")
        {
            _animator.SetTrigger("AnimateInteractable");

            foreach (SpriteRenderer sprite in _areaStrokesList)
            {
                sprite.color = _strokeInteractableColor;
            }

            _bg.color = _bgInteractableColor;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "SurferBoard")
        {
            // An exit after a tap changes nothing, so the OK colours set by OnTap remain.
            if (!_tapped)
            {
                _animator.SetTrigger("AnimateFail");

                foreach (SpriteRenderer sprite in _areaStrokesList)
                {
                    sprite.color = _strokeFailColor;
                }

                _bg.color = _bgFailColor;

                TutorialManager.Instance.ItemSequenceQteTrackController.OnTapFail();
            }
        }
    }
}
