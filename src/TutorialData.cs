/*
 * Holds Inspector-assigned references to the tutorial's basic and item-sequence screens, the death
 * and obstacle screens, a Text for the go prompt and the skip-confirmation buttons; it has no
 * methods, so any showing, hiding or button wiring happens wherever these public fields are read.
 */
using UnityEngine;

using UnityEngine.UI;

public class TutorialData : MonoBehaviour
{
    /// <summary>
    /// Header only groups the fields under a caption in the Inspector and has no effect at runtime.
    /// </summary>
    [Header("Screens")]
    public GameObject _basicScreen1;
    public GameObject _basicScreen2;
    public GameObject _basicScreen3;
    public GameObject _basicScreen4b;
    public GameObject _basicScreen5;
    public Text _goText;
    public GameObject _basicScreen6;
    public GameObject _basicScreen7;
    public GameObject _basicScreenFinal;
    public GameObject _deathScreen;
    public GameObject _obstacleScreen;

    public GameObject _itemSequenceScreen1;
    public GameObject _itemSequenceScreen2;
    public GameObject _itemSequenceScreen3;
    public GameObject _itemSequenceScreen4;
    public GameObject _itemSequenceScreen5;
    public GameObject _itemSequenceScreen6;
    public GameObject _itemSequenceScreen7;
    public GameObject _itemSequenceScreen8;
    public GameObject _itemSequenceScreen9;
    public GameObject _itemSequenceScreen10;
    public GameObject _itemSequenceScreen11;

    [Header("Misc")]
    public GameObject _skipConfirmScreen;
    public Button _skipButton;
    public Button _skipConfirmYes;
    public Button _skipConfirmNo;
}
