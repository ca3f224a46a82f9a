/*
 * On Awake, turns on Android logging and the most verbose log level, then starts a Flurry
 * analytics session with the inspector's iOS and Android keys.
 */
using Analytics;
	
using UnityEngine;

public class FlurryController : MonoBehaviour {

	[Header("Flurry Settings")]
	// replace with your own Flurry API key
    [SerializeField]
    private string _iosApiKey = string.Empty;
    [SerializeField]
    private string _androidApiKey = string.Empty;

	private void Awake()
    {
        FlurryAndroid.SetLogEnabled(true);
        Flurry.Instance.SetLogLevel(LogLevel.All);
        Flurry.Instance.StartSession(_iosApiKey, _androidApiKey);
	}
}
