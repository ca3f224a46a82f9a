/*
 * Each time the panel is enabled, fills eleven labels with lifetime totals from the save. These
 * cover distance, wipeouts, aerials, coins, hits and gems, plus counts of barrel, backflip,
 * superman, 360 and magnetic. Values use the default ToString with no extra formatting, and they
 * are not refreshed while the panel stays open.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsController : MonoBehaviour
{
	public Text _totalMeters;
	public Text _totalWipeouts;
	public Text _totalAerials;
	public Text _totalCoins;
	public Text _totalHits;
	public Text _totalGems;	
	public Text _totalBarrel;
	public Text _totalBackflip;
	public Text _totalSuperman;
	public Text _total360;
	public Text _totalMagnet;

	void OnEnable() {
		_totalMeters.text = GameManager.Instance.GoSurfSave.LifetimeTravelledDistance.ToString();
		_totalWipeouts.text = GameManager.Instance.GoSurfSave.LifeTimeDeaths.ToString();
		_totalAerials.text = GameManager.Instance.GoSurfSave.LifeTimeAerial.ToString();
		_totalCoins.text = GameManager.Instance.GoSurfSave.LifetimeCoins.ToString();
		_totalHits.text = GameManager.Instance.GoSurfSave.LifeTimeHits.ToString();
		_totalGems.text = GameManager.Instance.GoSurfSave.LifeTimeGems.ToString();
		_totalBarrel.text = GameManager.Instance.GoSurfSave.LifeTimeBarrel.ToString();
		_totalBackflip.text = GameManager.Instance.GoSurfSave.LifeTimeBackflip.ToString();
		_totalSuperman.text = GameManager.Instance.GoSurfSave.LifeTimeSuperman.ToString();
		_total360.text = GameManager.Instance.GoSurfSave.LifeTime360.ToString();
		_totalMagnet.text = GameManager.Instance.GoSurfSave.LifeTimeMagnetic.ToString();
	}
}
