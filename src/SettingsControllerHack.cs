/*
 * Provides buttons that change save and progression state directly: reset the save, add 1000
 * coins, level up, and reset the level. All of these except adding coins then load the scene named
 * "empty".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsControllerHack : MonoBehaviour
{
	public GameObject buttomResetSave;

	public GameObject buttomAddCoins;

	public GameObject buttomUpLevel;

	public GameObject buttomResetLevel;
	// Use this for initialization
	void Start ()
	{
	}

	public void ResetSave()
	{
		GameManager.Instance.ResetSave();
		SceneManager.LoadScene("empty");		
	}

	public void AddCoinsHack()
	{
		// Coins are added without a scene reload, so any visible counters pick up the change on
		// their own.
		GameManager.Instance.AddCoin(1000);
	}

	public void UpLevel()
	{
		GameManager.Instance.LevelUp(true);		
		SceneManager.LoadScene("empty");
	}

	public void ResetLevel()
	{
		GameManager.Instance.ResetLevel();		
		SceneManager.LoadScene("empty");
	}
}
