using UnityEngine;
using UnityEngine.UI;

public class GiftScreenController : MonoBehaviour {
	public Animator _scratchAnimator;

	private int _giftValue;

	#region Unity Methods
	void OnEnable() {
		GameManager.Instance.ShouldShowGift = false;
		_giftValue = GameManager.Instance.GetRandomGift ();
	}
	#endregion Unity Methods
}
