/*
 * Shows Unity Ads and maps each ad result to the finished, skipped or failed callback set by
 * SetDelegate. When that callback is null, it uses the one passed to the latest Show. Init starts
 * the SDK once, only if the platform supports it, and maps both zones to placement IDs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityProviderAdvertising : IAdvertisingBehavior
{
    #region fields

    private bool _testMode = false;
    private GenericCallBack _defaultCallBack;
    private GenericCallBack _callbackHandleFinished;
    private GenericCallBack _callbackHandleSkipped;
    private GenericCallBack _callbackHandleFailed;
    private string _unityAdsGameID = "YOUR_UNITY_ADS_GAME_ID";
    private Hashtable zones = new Hashtable();

    #endregion

    public void Init()
    {
        if (Advertisement.isSupported)
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(_unityAdsGameID, _testMode);
            }
        }

        // Hashtable.Add throws on a key that already exists, so Init can run only once per
        // instance.
        zones.Add(AdvertsingZone.INTERSTITIAL_ZONE, "video");
        zones.Add(AdvertsingZone.REWARD_ZONE, "rewardedVideo");
    }

    public void UnLoad()
    {
    }

    public void SetDelegate(GenericCallBack callbackHandleFinished, GenericCallBack callbackHandleSkipped, GenericCallBack callbackHandleFailed)
    {
        this._callbackHandleFinished = callbackHandleFinished;
        this._callbackHandleSkipped = callbackHandleSkipped;
        this._callbackHandleFailed = callbackHandleFailed;
    }

    public void Show(AdvertsingType addType, AdvertsingZone zone, GenericCallBack callbackHandleFinished, bool show = true)
    {
        _defaultCallBack = callbackHandleFinished;

        // A skipped ad goes through HandleResult as Finished, so the callback is chosen exactly as
        // for a real finished ad, and game time is not paused.
        if (!show)
        {
            HandleResult(ShowResult.Finished);
            return;
        }

        Time.timeScale = 0;
        Invoker.ClearList();

        var options = new ShowOptions();
        options.resultCallback = HandleResult;

        Advertisement.Show(zones[zone].ToString(), options);
    }

    void HandleResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                (_callbackHandleFinished ?? _defaultCallBack)();
                break;
            case ShowResult.Skipped:
                (_callbackHandleSkipped ?? _defaultCallBack)();
                break;
            case ShowResult.Failed:
                (_callbackHandleFailed ?? _defaultCallBack)();
                break;
            // Any other result is treated as a failure.
            default:
                (_callbackHandleFailed ?? _defaultCallBack)();
                break;
        }
    }
}
