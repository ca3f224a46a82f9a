/*
 * Sets this sprite to the current challenge opponent's photo at start.
 */
using UnityEngine;

public class WavePostController : MonoBehaviour
{
  public SpriteRenderer _sprite;

  private void Start()
  {
    this._sprite.sprite = GameManager.Instance.CurrentChallengeEnemy.PhotoSprite;
  }
}
