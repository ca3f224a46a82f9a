/*
 * Drives one shop upgrade bar: it reads its type's upgrade level from the save, colors the level
 * blobs, shows the next price and handles purchases. A purchase checks the cap and the coins,
 * spends the price through GameManager, raises the local level and plays a confirmation animation.
 * The raised local level no longer matches the last drawn one, so the next FixedUpdate redraws
 * from the saved level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBarController : MonoBehaviour
{
  public UpgradeBarController.UpgradeType _type;
  public List<Image> _blobsList;
  public Color _emptyColor;
  public Color _filledColor;
  public Text _valueText;
  public GameObject stroke;
  public GameObject coin;
  /// <summary>
  /// Price per level, indexed by the current level; it needs at least five entries, indices 0 to 4,
  /// because prices are read for every level below 5.
  /// </summary>
  public List<int> _upgradeValuesList;
  public Animator _yeahAnimator;
  private int _currentLevel;
  /// <summary>
  /// Level last drawn by UpdateBar; FixedUpdate compares it with _currentLevel to decide whether to
  /// redraw.
  /// </summary>
  private int _lastTickLevel;

  private void Start()
  {
    this.UpdateBar();
  }

  public void FixedUpdate()
  {
    if (this._currentLevel == this._lastTickLevel)
      return;
    this.UpdateBar();
  }

  private void UpdateBar()
  {
    // Maneuver360 reads the invincible level; each other type reads its own named level.
    if (this._type == UpgradeBarController.UpgradeType.Pipe)
      this._currentLevel = GameManager.Instance.GoSurfSave.PipeUpgradeLevel;
    else if (this._type == UpgradeBarController.UpgradeType.Maneuver360)
      this._currentLevel = GameManager.Instance.GoSurfSave.InvincibleUpgradeLevel;
    else if (this._type == UpgradeBarController.UpgradeType.Magnet)
      this._currentLevel = GameManager.Instance.GoSurfSave.MagneticUpgradeLevel;
    else if (this._type == UpgradeBarController.UpgradeType.Backflip)
      this._currentLevel = GameManager.Instance.GoSurfSave.BackflipUpgradeLevel;
    else if (this._type == UpgradeBarController.UpgradeType.Superman)
      this._currentLevel = GameManager.Instance.GoSurfSave.SupermanUpgradeLevel;
    // Blobs below the level are filled: at level 2 with five blobs, indices 0 and 1 are filled and
    // 2 to 4 are empty.
    for (int index = 0; index < this._blobsList.Count; ++index)
    {
      if (index < this._currentLevel)
        this._blobsList[index].color = this._filledColor;
      else
        this._blobsList[index].color = this._emptyColor;
    }
    // Level 5 is the cap; at or above it there is no next price, so the price text, stroke and
    // coin are hidden.
    if (this._currentLevel < 5)
    {
      this._valueText.text = this._upgradeValuesList[this._currentLevel].ToString();
    }
    else
    {
      this._valueText.transform.gameObject.SetActive(false);
      this.stroke.gameObject.SetActive(false);
      this.coin.gameObject.SetActive(false);
    }
    this._lastTickLevel = this._currentLevel;
  }

  public void UpgradePipe()
  {
    // Stops at the cap or when coins are short; for example, at level 1 with prices [100, 200,
    // ...] it needs 200 coins.
    if (this._currentLevel >= 5 || GameManager.Instance.GoSurfSave.CurrencyAmount < this._upgradeValuesList[this._currentLevel])
      return;
    // The price is read before the increment, so the coins spent are those of the level being
    // left.
    GameManager.Instance.RemoveCoin(this._upgradeValuesList[this._currentLevel]);
    ++this._currentLevel;
    GameManager.Instance.AddPipeUpgrade();
    this.PlayYeahAnim();
  }

  public void Upgrade360()
  {
    if (this._currentLevel >= 5 || GameManager.Instance.GoSurfSave.CurrencyAmount < this._upgradeValuesList[this._currentLevel])
      return;
    GameManager.Instance.RemoveCoin(this._upgradeValuesList[this._currentLevel]);
    ++this._currentLevel;
    GameManager.Instance.Add360Upgrade();
    this.PlayYeahAnim();
  }

  public void UpgradeBackflip()
  {
    if (this._currentLevel >= 5 || GameManager.Instance.GoSurfSave.CurrencyAmount < this._upgradeValuesList[this._currentLevel])
      return;
    GameManager.Instance.RemoveCoin(this._upgradeValuesList[this._currentLevel]);
    ++this._currentLevel;
    GameManager.Instance.AddBackflipUpgrade();
    this.PlayYeahAnim();
  }

  public void UpgradeSuperman()
  {
    if (this._currentLevel >= 5 || GameManager.Instance.GoSurfSave.CurrencyAmount < this._upgradeValuesList[this._currentLevel])
      return;
    GameManager.Instance.RemoveCoin(this._upgradeValuesList[this._currentLevel]);
    ++this._currentLevel;
    GameManager.Instance.AddSupermanUpgrade();
    this.PlayYeahAnim();
  }

  public void UpgradeMagnet()
  {
    if (this._currentLevel >= 5 || GameManager.Instance.GoSurfSave.CurrencyAmount < this._upgradeValuesList[this._currentLevel])
      return;
    GameManager.Instance.RemoveCoin(this._upgradeValuesList[this._currentLevel]);
    ++this._currentLevel;
    GameManager.Instance.AddMagneticUpgrade();
    this.PlayYeahAnim();
  }

  public void PlayYeahAnim()
  {
    this._yeahAnimator.SetTrigger("AnimateButtonIn");
    // HideYeah runs one second later and plays the out animation.
    Invoker.InvokeDelayed(new Invokable(this.HideYeah), 1f);
  }

  public void HideYeah()
  {
    this._yeahAnimator.SetTrigger("AnimateButtonOut");
  }

  [Serializable]
  public enum UpgradeType
  {
    Maneuver360,
    Pipe,
    Magnet,
    Backflip,
    Superman,
  }
}
