using UnityEngine;
using UnityEngine.UI;

public class GiftScreenController : MonoBehaviour {
	public Animator _scratchAnimator;

	private int _giftValue;

	#region Unity Methods
	void OnEnable() {
		GameManager.Instance.ShouldShowGift = false;
		_giftValue = GameManager.Instance.GetRandomGift ();
		// The prize is credited and the next gift scheduled 6 to 23 hours on, as Start schedules the first.
		GameManager.Instance.GoSurfSave.CurrencyAmount += _giftValue;
		GameManager.Instance.GoSurfSave.GiftDate = GameManager.Instance.GetUtcNow ().AddHours (Random.Range (6, 24));
		GameManager.Instance.SaveGame ();
	}
	#endregion Unity Methods
}
