/*
 * Shows the button's notification sign while the save flags a new character; a click hides the
 * sign, clears the flag and saves the game.
 */
using UnityEngine;

public class CharacterSelectButtonController : MonoBehaviour 
{
	public GameObject _notificationSign;

	private void OnEnable()
	{
		_notificationSign.SetActive(GameManager.Instance.GoSurfSave.ShouldShowNewCharacterNotification);
	}

	public void OnClick()
	{
		_notificationSign.SetActive(false);
		GameManager.Instance.GoSurfSave.ShouldShowNewCharacterNotification = false;
		GameManager.Instance.SaveGame();
	}
}
