using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Ties a language toggle to I2 Localization. Switching it on sets the global language once and
/// tells the language controller which toggle is now active.
/// </summary>
public class ButtonLanguageContoller : MonoBehaviour {

	public string _languageName;

	public LanguageController _languageController;

	public bool _languageNow;

	void Awake(){
		gameObject.GetComponent<Toggle> ().onValueChanged.AddListener
		(
			(bool value) => 
			{
				SetToggle(value);
			}
		);
	}

	void SetToggle(bool value){
		if (value)
		{
			// The flag stops a repeated on-event from setting the language again.
			if(_languageNow) return;
			_languageNow = true;
			LocalizationManager.CurrentLanguage = _languageName;
			_languageController.SetNewLanguage(gameObject.GetComponent<Toggle>());
		}
		else
		{
			_languageNow = false;
		}
	}
}
