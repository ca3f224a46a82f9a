/*
 * Each physics step, compares _orderingPivot's height with the surfer's and sets the sprite or,
 * failing that, mesh sorting order around the surfer's sorting order read once in Awake.
 */
using UnityEngine;

public class ObstacleSorter : MonoBehaviour {

    public Transform _orderingPivot;
    private SurferController _surfer;
    private int _surferDepth;
    private SpriteRenderer _sprite;
    private MeshRenderer _mesh;

	// Use this for initialization
	void Awake()
    {
        _surfer = GameObject.Find("Surfer").GetComponent<SurferController>();
		_surferDepth = _surfer._spriteAnimator.gameObject.GetComponent<MeshRenderer>().sortingOrder;
        _sprite = gameObject.GetComponent<SpriteRenderer>();
        _mesh = gameObject.GetComponent<MeshRenderer>();
	}

    void FixedUpdate()
    {
        // A pivot above the surfer draws behind it at depth minus 1; otherwise it draws in front
        // at plus 2.
        if (_orderingPivot.position.y > _surfer.transform.position.y)
        {
            if (_sprite != null)
                _sprite.sortingOrder = _surferDepth - 1;
            else
                _mesh.sortingOrder = _surferDepth - 1;
        }
        else
        {
            if (_sprite != null)
                _sprite.sortingOrder = _surferDepth + 2;
            else
                _mesh.sortingOrder = _surferDepth + 2;
        }
    }
}
