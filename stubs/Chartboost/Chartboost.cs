// Stand-in for the Chartboost ads SDK (ChartboostSDK): shows nothing; a shown ad ends on the next frame.
using System;
using StubSupport;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        Internal,
        NoAdFound
    }

    public class CBLocation
    {
        private readonly string _name;

        private CBLocation(string name)
        {
            _name = name;
        }

        public static CBLocation locationFromName(string name)
        {
            return new CBLocation(name);
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public class Chartboost : MonoBehaviour
    {
        // Test hook: the next shown ad fails to load instead of playing; reset once used.
        public static bool NextFails;

        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didCloseMoreApps;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

        public static Chartboost CreateWithAppId(string appId, string appSignature)
        {
            var go = new GameObject("Chartboost");
            DontDestroyOnLoad(go);
            return go.AddComponent<Chartboost>();
        }

        public static void setAutoCacheAds(bool autoCacheAds)
        {
        }

        public static void cacheInterstitial(CBLocation location)
        {
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
        }

        public static void showInterstitial(CBLocation location)
        {
            bool fails = TakeFailure();
            NextFrame.Run(() =>
            {
                if (fails)
                {
                    didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
                }
                else
                {
                    didCloseInterstitial?.Invoke(location);
                }
            });
        }

        // A watched rewarded video raises only the completion (the game treats close as a skip).
        public static void showRewardedVideo(CBLocation location)
        {
            bool fails = TakeFailure();
            NextFrame.Run(() =>
            {
                if (fails)
                {
                    didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
                }
                else
                {
                    didCompleteRewardedVideo?.Invoke(location, 0);
                }
            });
        }

        private static bool TakeFailure()
        {
            bool fails = NextFails;
            NextFails = false;
            return fails;
        }
    }
}
