/*
 * Plays an obstacle's death animation on board contact, on falling far behind the surfer, or
 * optionally on meeting another death zone. Each path triggers AnimateDeath on the sprite and
 * optional board animators. It halts an optional mover by zeroing MoverSpeed or firing Stop.
 */
using UnityEngine;

public class ObstacleDeathTrigger : MonoBehaviour
{
    public bool _collideWithOtherObstacles = false;
	public bool _pauseMover;
	public Animator _spriteAnimator;
	public Animator _boardAnimator;
	public Animator _moverAnimator;
	public float _xOffset = 0;

	public bool _isSurfer = false;
	public bool _isDead = false;

	private void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.tag == "SurferBoard")
		{
			// DoOffset shifts the parent by _xOffset 0.02 seconds later; Invoke finds it by name,
			// so it must keep that name.
			Invoke ("DoOffset", 0.02f);
			_spriteAnimator.SetTrigger ("AnimateDeath");

			if (_boardAnimator != null)
			{
				_boardAnimator.SetTrigger ("AnimateDeath");
			}

			if (_moverAnimator != null)
			{
				if (_pauseMover)
					_moverAnimator.SetFloat ("MoverSpeed", 0);
				else
			        _moverAnimator.SetTrigger ("Stop");
			}

			_isDead = true;
		}

        if (_collideWithOtherObstacles == true)
        {
            if (collider.gameObject.tag == "DeathZone" || collider.gameObject.tag == "DonutDeathZone")
            {
                _spriteAnimator.SetTrigger("AnimateDeath");

                if (_boardAnimator != null)
                {
                    _boardAnimator.SetTrigger("AnimateDeath");
                }

                if (_moverAnimator != null)
                {
					if (_pauseMover)
						_moverAnimator.SetFloat ("MoverSpeed", 0);
					else
						_moverAnimator.SetTrigger("Stop");
                }

                // Obstacle-on-obstacle deaths hide this object at once and skip the offset.
                gameObject.SetActive(false);
            }
        }
	}

	private void Die()
	{
		Invoke ("DoOffset", 0.02f);
		_spriteAnimator.SetTrigger ("AnimateDeath");
		
		if (_boardAnimator != null)
		{
			_boardAnimator.SetTrigger ("AnimateDeath");
		}
		
		if (_moverAnimator != null)
		{
			if (_pauseMover)
				_moverAnimator.SetFloat ("MoverSpeed", 0);
			else
				_moverAnimator.SetTrigger ("Stop");
		}
	}

	private void FixedUpdate()
	{
		if (_isSurfer) 
		{
			if (!_isDead) 
			{
				// Surfer obstacles die once more than 10 units left of the current surfer; _isDead
				// keeps this from repeating.
				if (transform.position.x < GameManager.Instance.CurrentSurfer.transform.position.x - 10.0f)
				{
					Die ();
					_isDead = true;
				}
			}
		}
	}

	private void DoOffset()
	{
		Vector3 pos = transform.parent.position;
		pos.x += _xOffset;
		transform.parent.position = pos;
	}
}
