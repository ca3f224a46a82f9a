/*
 * Drives one character card in a toggle group. Awake finds the group's
 * CharactersButtonGroupController. OnEnable unlocks the card once the player level reaches
 * _enableLevel, makes it interactable only if it is unlocked and its asset is present, and selects
 * it if it is the saved current surfer. Selecting a card sets the group's CurrentCharacterIndex,
 * and toggling plays the show or hide detail animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurferCardController : MonoBehaviour
{
	[System.Serializable]
	public enum CardType
	{
		Rob,
		JJ,
		Buttons,
		Samoa,
		Kate
	}

	public CardType _type;
	public int _surferIndex;
	public GameObject _disabledIcon;
	public Text _lockedText;
	public DownloadContainerController _downloadContainer;
	public Text _name;
	public int _enableLevel;

	private Animator _animator;
	private SurferController _surfer;
	public CharactersButtonGroupController _buttonGroupController;

	/// <summary>
	/// This starts locked and is only ever cleared in OnEnable, so once a card instance is unlocked
	/// it stays unlocked.
	/// </summary>
	private bool _locked = true;
	private bool _hasAsset;

	private void OnEnable() {
		
		_hasAsset = GameManager.Instance.HasSurferAsset(_surferIndex);
		
		// For example, _enableLevel 5 shows "LVL5". The label is hidden once the card is unlocked.
		_lockedText.text = "LVL" + _enableLevel;

		if(GameManager.Instance.GoSurfSave.PlayerLevel >= _enableLevel)
		{
			_locked = false;

			if(_disabledIcon != null)
			_disabledIcon.SetActive(false);

			_lockedText.gameObject.SetActive(false);

			_downloadContainer.SetUI(_hasAsset);
		}

		
		if(_locked || !_hasAsset)
		{
			gameObject.GetComponent<Toggle>().interactable = false;
		}
		else
		{
			gameObject.GetComponent<Toggle>().interactable = true;
		}

		if(_surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex)
		{
			gameObject.GetComponent<Toggle>().isOn = true;
			// The group is notified again after 0.1 seconds through Invoke by method name, so
			// renaming ToggleOn breaks this call.
			Invoke("ToggleOn", 0.1f);
			_buttonGroupController.CurrentCharacterIndex = _surferIndex;
		}
	}

	void ToggleOn()
	{
		gameObject.GetComponent<Toggle>().group.NotifyToggleOn(gameObject.GetComponent<Toggle>());
		_buttonGroupController.CurrentCharacterIndex = _surferIndex;
	}

	private void Awake() {
		_animator = gameObject.GetComponent<Animator>();
		// The Toggle must belong to a group whose object carries CharactersButtonGroupController.
		// This runs in Awake so that OnEnable can use it.
		_buttonGroupController = gameObject.GetComponent<Toggle>().group.gameObject.GetComponent<CharactersButtonGroupController>();
	}

	private void Start() {
		_surfer = GameObject.Find("Surfer").GetComponent<SurferController>();
	}

	public void ToggleCharacter(bool active)
	{
		if(active)
		{
			_animator.SetTrigger("AnimateShowDetails");
		}
		else
		{
			_animator.SetTrigger("AnimateHideDetails");
		}
	}

	public void SelectCharacter()
	{
		if(!_locked)
		{
			_buttonGroupController.CurrentCharacterIndex = _surferIndex;
		}
	}

	public void ShowProgressbar()
	{
		_downloadContainer.SetUIDownload();
	}
}
