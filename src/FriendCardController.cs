/*
 * Shows one friend on a card. InitPhoto asks the Facebook Graph API for the friend's picture, and
 * HandlePhoto turns the returned texture into a sprite. A click either hands off to the
 * random-opponent flow or records this friend on GameManager as the enemy in a new challenge, then
 * asks the multiplayer UI to add a challenge request.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FriendCardController : MonoBehaviour {
	[HideInInspector]
	public string _friendFacebookId;
	[HideInInspector]
	public MultiplayerUiController _multiplayerUI;
	public bool _isRandomCard;
	public Image _friendPhoto;
	public Text _friendName;
	public Text _victoriesText;
	public Text _defeatsText;
	private bool _requestedHighScore;
	private Sprite _friendPhotoSprite;


	public void InitPhoto() {
		FB.API (_friendFacebookId + "/picture?type=normal", HttpMethod.GET, HandlePhoto);
	}

	void HandlePhoto (IGraphResult result)
	{
		if (result == null || result.Texture == null) {
			Debug.Log("Null Response");
			return;
		}

		if (_friendPhoto == null) {
			return;
		}

		_friendPhotoSprite = Sprite.Create (result.Texture, new Rect(Vector2.zero, new Vector2(result.Texture.width, result.Texture.height)), Vector2.zero);
		_friendPhoto.sprite = _friendPhotoSprite;
	}
	
	public void OnClickFriend() {

		if (_isRandomCard) {
			_multiplayerUI.OnClickRandom();
			return;
		}

		// The enemy starts with score 0. Its photo stays null until HandlePhoto has built a
		// sprite.
		GameManager.Instance.IsPerformingChallenge = true;
		GameManager.Instance.IsChallengeCreator = true;
		GameManager.Instance.CurrentChallengeEnemy = new EnemyPlayer(
			_friendName.text,
			_friendPhotoSprite,
			_friendFacebookId,
			0
			);
		
		//If I am the challenge Creator, create a new request
		_multiplayerUI.AddChallengeRequest ("FRIEND");
	}
}
