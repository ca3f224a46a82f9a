/*
 * Shows Chartboost interstitial and rewarded ads and turns the SDK's static events into the game's
 * finished, skipped or failed callbacks. Init creates the SDK once and maps both zones to a
 * location name. SetDelegate stores the callbacks and subscribes to the events, and UnLoad
 * unsubscribes them. Show pauses game time, shows the ad and caches the next one. Each event
 * handler calls its stored callback, or the one passed to the latest Show when the stored one is
 * null.
 */
using System.Collections;
using ChartboostSDK;
using UnityEngine;

public class ChartBoostProviderAdvertising : IAdvertisingBehavior
{
    #region fields
    private GenericCallBack _defaultCallBack;
    private GenericCallBack _callbackHandleFinished;
    private GenericCallBack _callbackHandleSkipped;
    private GenericCallBack _callbackHandleFailed;
    private bool _rewardCompleted;
    /// <summary>
    /// Static, so only the first Init across all instances creates the SDK.
    /// </summary>
    private static Chartboost _instance;
    private Hashtable zones = new Hashtable();
    #endregion

    public void Init()
    {
        if (_instance == null)
        {
            _instance = Chartboost.CreateWithAppId("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
            Chartboost.setAutoCacheAds(true);
        }

        // Both zones use the same location. Hashtable.Add throws on a key that already exists, so
        // Init can run only once per instance.
        zones.Add(AdvertsingZone.INTERSTITIAL_ZONE, "Game Over");
        zones.Add(AdvertsingZone.REWARD_ZONE, "Game Over");
    }

    public void SetDelegate(GenericCallBack callbackHandleFinished, GenericCallBack callbackHandleSkipped, GenericCallBack callbackHandleFailed)
    {
        this._callbackHandleFinished = callbackHandleFinished;
        this._callbackHandleSkipped = callbackHandleSkipped;
        this._callbackHandleFailed = callbackHandleFailed;

        // These events are static, so each SetDelegate call adds another subscription, and each
        // UnLoad call removes one.
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
        Chartboost.didCloseMoreApps += didCloseMoreApps;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
    }

    public void UnLoad()
    {
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
        Chartboost.didCloseMoreApps -= didCloseMoreApps;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
    }

    public void Show(AdvertsingType addType, AdvertsingZone zone, GenericCallBack callbackHandleFinished, bool show = true)
    {
        _defaultCallBack = callbackHandleFinished;

        // When the ad is skipped it is reported as finished at once, and game time is not paused.
        if (!show)
        {
            (_callbackHandleFinished ?? _defaultCallBack)();
            return;
        }

        Time.timeScale = 0;
        Invoker.ClearList();

        var location = CBLocation.locationFromName(zones[zone].ToString());

        switch (addType)
        {
            case AdvertsingType.VIDEO_INTERSTITIAL:
                Chartboost.showInterstitial(location);
                // Caching right after showing preloads the next ad for the same location.
                Chartboost.cacheInterstitial(location);
                break;
            case AdvertsingType.REWARDED_VIDEO:
                Chartboost.showRewardedVideo(location);
                Chartboost.cacheRewardedVideo(location);
                break;
        }
    }

    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        (_callbackHandleFailed ?? _defaultCallBack)();
    }

    void didCloseInterstitial(CBLocation location)
    {
        (_callbackHandleSkipped ?? _defaultCallBack)();
    }

    void didFailToLoadMoreApps(CBLocation location, CBImpressionError error)
    {
        (_callbackHandleFailed ?? _defaultCallBack)();
    }

    void didCloseMoreApps(CBLocation location)
    {
        (_callbackHandleSkipped ?? _defaultCallBack)();
    }

    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        (_callbackHandleFailed ?? _defaultCallBack)();
    }

    void didCloseRewardedVideo(CBLocation location)
    {
        // A close that follows didCompleteRewardedVideo picks the finished callback, and a close
        // without it picks skipped. The flag is then cleared so the next video starts unrewarded.
        var callback = _rewardCompleted ? _callbackHandleFinished : _callbackHandleSkipped;
        _rewardCompleted = false;
        (callback ?? _defaultCallBack)();
    }

    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        _rewardCompleted = true;
    }
}
