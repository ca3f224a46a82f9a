/*
 * In the tutorial, when the surfer's board enters this trigger with fewer than three bonuses and
 * no invincibility, player-controlled power-ups spawn at the surfer's position.
 */
using UnityEngine;

public class ItemTutorialColliderController : MonoBehaviour {

	private SurferController _surfer;
	
	void Start()
	{
		_surfer = GameManager.Instance.CurrentSurfer;
	}

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "SurferBoard")
        {
			if (_surfer.CurrentBonusCount < 3 && !_surfer.IsInvincible)
			{
				TutorialManager.Instance.ItemSequenceQteTrackController.SpawnPlayerControlledPowersUps(_surfer.transform.position);
			}
        }
    }
}
