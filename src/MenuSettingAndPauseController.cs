/*
 * Slides a scroll view horizontally so a chosen element lines up with the view's position. Update
 * eases toward the element with SmoothDamp, using its own delta from realtimeSinceStartup so the
 * motion continues even when Time.timeScale is zero; SetTargetPosition jumps there at once and
 * cancels any ease in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuSettingAndPauseController : MonoBehaviour {

    public GameObject _elementToMove;

    private float _realDeltaTime;
    private float _realTimeLastFrame;
    private float _currentVelocity;

    private RectTransform _scrollTransform;
    public ScrollRect _scrollRect;

    void Awake()
    {
        _scrollTransform = _scrollRect.GetComponent<RectTransform>();
    }

    void Update()
    {
        _realDeltaTime = Time.realtimeSinceStartup - _realTimeLastFrame;
        _realTimeLastFrame = Time.realtimeSinceStartup;

        if (_elementToMove)
        {
            RectTransform targetElementRectTransform = _elementToMove.GetComponent<RectTransform>();
            Vector3 localPos = _scrollTransform.localPosition;
            Vector3 targetLocalPos = GetTargetPosition(targetElementRectTransform);

            // The 0.2 second smooth time sets how quickly the view settles on the target.
            localPos.x = Mathf.SmoothDamp(localPos.x, targetLocalPos.x, ref _currentVelocity, 0.2f, Mathf.Infinity, _realDeltaTime);

            _scrollTransform.localPosition = localPos;

            // SmoothDamp only approaches the target, so the ease ends once both positions match at
            // two decimals.
            if ((Math.Round(localPos.x, 2) == Math.Round(targetLocalPos.x, 2)))
            {
                _elementToMove = null;
            }
        }
    }

    public void SetTargetPosition(GameObject element)
    {
        _scrollTransform.localPosition = GetTargetPosition(element.GetComponent<RectTransform>());
        _elementToMove = null;
    }



    private Vector3 GetTargetPosition(RectTransform objTransform)
    {
        Vector3 pivotLocalPos = _scrollTransform.localPosition;

        // Both points are mapped into content space, so the difference is the element's horizontal
        // offset from the view.
        float diffX = (_scrollRect.content).InverseTransformPoint(_scrollTransform.position).x - 
                        (_scrollRect.content).InverseTransformPoint(objTransform.position).x;
        
        return new Vector3(diffX, pivotLocalPos.y, pivotLocalPos.z);
    }
}
