/*
 * Scrolls a renderer's _OverlayTex offset downward at _speed per second, starting from the offset
 * of the same-type animator in the previous wave part.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureOffsetAnimator : MonoBehaviour
{
    [System.Serializable]
    public enum ObjectType
    {
        SpriteObject,
        MeshObject
    }
    public float _speed = 0.2f;
    public ObjectType _objectType;

	private float _offset;

	public float Offset
	{
		get { return _offset; }
	}

    private Renderer _renderer;


    // Use this for initialization
    void Start()
    {
        if (_objectType == ObjectType.SpriteObject)
            _renderer = gameObject.GetComponent<SpriteRenderer>();
        else
            _renderer = gameObject.GetComponent<MeshRenderer>();

	    // Requires a WavePartController on the parent; with no previous part the offset starts at
	    // 0.
	    WavePartController previousPart = gameObject.transform.parent.GetComponent<WavePartController> ().PreviousPart;

		if(previousPart != null)
        {
			List<TextureOffsetAnimator> anims = new List<TextureOffsetAnimator>();
			anims.AddRange(previousPart.gameObject.GetComponentsInChildren<TextureOffsetAnimator>());

			// When several animators share this type, the last one found sets the offset.
			foreach(TextureOffsetAnimator anim in anims)
            {
				if(anim._objectType == _objectType)
                {
					_offset = anim.Offset;					
                }
            }
        }
    }

    void Update()
    {
        // The offset is applied before being advanced, so the first frame shows the inherited
        // value.
        _renderer.material.SetTextureOffset("_OverlayTex", new Vector2(0, _offset));
        _offset -= _speed * Time.deltaTime;        
    }
}
