/*
 * Rescue popup that offers a paid continue. Start hides the coin button when currency is below
 * _valueOfRescue and moves the watch button to x = 0. The first Update schedules ClosePOP through
 * Invoker after _rescueTimerValue seconds, and ClosePOP simply calls Cancel. Cancel and Acept each
 * clear Invoker's list, hide the popup and set timeScale back to 1. Cancel confirms death; Acept
 * spends coins and restarts the surfer.
 */
using UnityEngine;
using I2.Loc;

public class RescuePOPController : MonoBehaviour
{

	//UI Variable
	public UnityEngine.UI.Text _valueRescue;
	public UnityEngine.UI.Text _infoMsgTotalTravelledDistance;
	public UnityEngine.UI.Text _valueTotalTravelledDistance;
	public int _valueOfRescue;
	public UnityEngine.UI.Image _rescueFill;
	public float _rescueTimerValue;
    public GameObject _coinButton;
    public GameObject _watchItButton;
    public AudioClip _soundRescue;

    private bool _callClose = true;
    // Use this for initialization
    void Start ()
    {
        // Overwrites any inspector value, so the auto-close delay is always 6.1 seconds.
        _rescueTimerValue = 6.1f;
        if (_valueOfRescue <= GameManager.Instance.GoSurfSave.CurrencyAmount)
        {
            _coinButton.SetActive(true);
        }
        else
        {
            _coinButton.SetActive(false);
            _watchItButton.transform.position = new Vector3(0, _watchItButton.transform.position.y, _watchItButton.transform.position.z);
        }


    }
	
	// Update is called once per frame
	void Update ()
    {
		// _callClose starts true and is never set true again here, so only the first Update of
		// this component's life schedules the auto-close, even across disable and re-enable.
		if(_callClose == true)
			Invoker.InvokeDelayed(ClosePOP,_rescueTimerValue);
		_callClose = false;

	}

	void OnEnable()
	{
        _infoMsgTotalTravelledDistance.text = ScriptLocalization.Get("RescuePOPMsg");
        // Shows the travelled distance followed by "M".
        _valueTotalTravelledDistance.text = GameManager.Instance.CurrentSurfer.TravelledDistance+"M";
		_valueRescue.text = _valueOfRescue.ToString();    
	}

    public void Cancel()
    {
        AnalyticManager.Instance.Track("CANCEL_RESPAWN", null);
        Invoker.ClearList();
        gameObject.SetActive(false);
        Time.timeScale = 1;
		GameManager.Instance.CurrentSurfer.DeathConfirm (0);
        GameManager.Instance.CurrentSurfer.HaveContinue = false;
    }

    public void Acept()
    {
         AnalyticManager.Instance.Track("RESPAWN_THROUGH_COIN", null);
        Invoker.ClearList();
        SoundManager.Instance.PlayOneShot(_soundRescue);
        gameObject.SetActive(false);
        Time.timeScale = 1;
        GameManager.Instance.CurrentSurfer.HaveContinue = false;
        // Coins are removed and LastDeathPosition is reset before SurferReset and StartGame run.
        GameManager.Instance.RemoveCoin (_valueOfRescue);
        GameManager.Instance.LastDeathPosition = 0;
		GameManager.Instance.CurrentSurfer.SurferReset();
		GameManager.Instance.CurrentSurfer.StartGame ();
    }

	private void ClosePOP()
	{
		Cancel();
	}
}
