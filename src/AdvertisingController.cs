/*
 * Runs the rewarded-video second chance. Enabling the panel clears any earlier ad and registers
 * the result handlers. Showing the ad pauses the game. Success revives the surfer from the start,
 * and failure or skipping ends the run.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvertisingController : MonoBehaviour {

	public Button watchIT;
	
	void OnEnable()
	{
		// Unload comes before SetDelegate so the handlers registered next are the ones in effect
		// for this panel.
		AdvertisingManager.Instance.UnLoad();
		AdvertisingManager.Instance.SetDelegate(HandleResultSucess, HandleResultFailed, HandleResultFailed);
	}
	
	public void ShowRewardAds()
	{
		AnalyticManager.Instance.Track ("RESPAWN_THROUGH_REWARD_VIDEO");
		this.watchIT.interactable = false;
		// Game time stays frozen until one of the two handlers below sets it back to 1.
		Time.timeScale = 0;
		
		AdvertisingManager.Instance.Show(AdvertsingType.REWARDED_VIDEO, AdvertsingZone.REWARD_ZONE, HandleResultFailed, true);
		
	}
	
	public void HandleResultSucess()
	{
		this.gameObject.SetActive(false);
		Time.timeScale = 1;
		// Clearing HaveContinue means this second chance is used up for the run.
		GameManager.Instance.CurrentSurfer.HaveContinue = false;
		GameManager.Instance.LastDeathPosition = 0;
		GameManager.Instance.CurrentSurfer.SurferReset();
		GameManager.Instance.CurrentSurfer.StartGame();
	}
	
	public void HandleResultFailed()
	{
		this.gameObject.SetActive(false);
		Time.timeScale = 1;
		GameManager.Instance.CurrentSurfer.DeathConfirm(0f);
		GameManager.Instance.CurrentSurfer.HaveContinue = false;
	}
}
