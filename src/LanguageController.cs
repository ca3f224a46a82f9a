/*
 * Keeps a group of language toggles in step with the localization language: on wake and on each
 * enable it switches on only the toggle whose language name matches. A user toggle change opens a
 * confirmation popup and records the previous and new toggles; confirming reloads through the
 * empty scene, while cancelling unchecks the new toggle and restores the previous language.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LanguageController : MonoBehaviour {

    public GameObject _popConfirmation;
    private GameObject _buttonToggle;
    private Toggle[] _allButtons;
    private Toggle _languageNow;
    private Toggle _languageLast;

    private int _buttonCount;
    /// <summary>
    /// True while the toggles are set from code, so SetNewLanguage ignores the change events those
    /// assignments raise.
    /// </summary>
    private bool _automaticToggle;

    void Awake()
    {
        _popConfirmation.SetActive(false);
        _allButtons = gameObject.GetComponentsInChildren<Toggle>();
        _buttonCount = _allButtons.Length;

        _automaticToggle = true;
        for (int i = 0; i < _buttonCount; i++)
        {
            // Every toggle is cleared first so at most one matching toggle ends up checked.
            _allButtons[i].isOn = false;
            string languageName = _allButtons[i].gameObject.GetComponent<ButtonLanguageContoller>()._languageName;
            if (LocalizationManager.CurrentLanguage == languageName)
            {
                _allButtons[i].isOn = true;
                _languageNow = _allButtons[i];
            }
        }
        _automaticToggle = false;
    }

    void OnEnable()
    {
        _automaticToggle = true;
        for (int i = 0; i < _buttonCount; i++)
        {
            _allButtons[i].isOn = false;
            string languageName = _allButtons[i].gameObject.GetComponent<ButtonLanguageContoller>()._languageName;
            if (LocalizationManager.CurrentLanguage == languageName)
            {
                _allButtons[i].isOn = true;
                _languageNow = _allButtons[i];
            }
        }
        _automaticToggle = false;
    }

    public void SetNewLanguage(Toggle toggle)
    {
        if (_automaticToggle)
        {
            return;
        }
        _popConfirmation.SetActive(true);
        _languageLast = _languageNow;
        _languageNow = toggle;
    }

    public void ConfirmChange()
    {
        _popConfirmation.SetActive(false);
		if(_languageLast != null)
		{
			// Turning the previous toggle off leaves only the new one checked before the scene
			// reload.
			_languageLast.isOn = false;
		}
		
		SceneManager.LoadScene("empty");
    }

    public void CancelChange()
    {
        _popConfirmation.SetActive(false);
        _languageNow.isOn = false;
        _languageNow = _languageLast;
		// The language is restored from the name on the previous toggle's language button.
		LocalizationManager.CurrentLanguage = _languageLast.gameObject.GetComponent<ButtonLanguageContoller>()._languageName;
    }
}
