/*
 * Closes character selection. If the chosen index differs from the saved surfer, it switches
 * surfer and restarts to the main menu; otherwise it only plays the screen's hide transition.
 */
using UnityEngine;

public class CharactersButtonGroupController : MonoBehaviour {
	
	#region Properties
	
	public GameObject _charactersPanel;

	private int _currentCharacterIndex;
	private string _currentCharacterName;
	
	#endregion

	#region Accessors

	public int CurrentCharacterIndex { get { return _currentCharacterIndex; } set { _currentCharacterIndex = value; } }

	#endregion

	#region Methods
	
	public void CloseScreen ()
	{
        // CurrentCharacterIndex starts at 0 unless a caller sets it first.
        if(_currentCharacterIndex != GameManager.Instance.GoSurfSave.CurrentSurferIndex)
		{
            GameManager.Instance.ChangeCurrentSurfer(_currentCharacterIndex);
            GameManager.Instance.CurrentSurfer._uiController.RestartGameToMainMenu();
        }
        else
        {
            _charactersPanel.GetComponent<ScreenTransitionAnimator>().DisableScreen();
        }
	}

	#endregion
}
