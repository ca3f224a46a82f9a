// Stand-in for the Chartboost ads SDK (ChartboostSDK): shows nothing; a shown ad answers on the next frame what
// GAME_ADS_ANSWER says: finished (default), skipped or failed.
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
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didCloseMoreApps;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

        /// <summary>
        /// Ignores the app id and signature and starts no session, unlike the SDK; it only adds a
        /// Chartboost component on an object kept across scenes.
        /// </summary>
        public static Chartboost CreateWithAppId(string appId, string appSignature)
        {
            var go = new GameObject("Chartboost");
            DontDestroyOnLoad(go);
            return go.AddComponent<Chartboost>();
        }

        /// <summary>
        /// The caching calls have empty bodies in this stub, so nothing is fetched ahead as the SDK
        /// does; the show calls answer either way.
        /// </summary>
        public static void setAutoCacheAds(bool autoCacheAds)
        {
        }

        public static void cacheInterstitial(CBLocation location)
        {
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
        }

        // An interstitial fails to load or closes.
        public static void showInterstitial(CBLocation location)
        {
            string answer = Environment.GetEnvironmentVariable("GAME_ADS_ANSWER");
            NextFrame.Run(() =>
            {
                if (answer == "failed")
                {
                    didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
                }
                else
                {
                    didCloseInterstitial?.Invoke(location);
                }
            });
        }

        // A watched rewarded video raises the completion, then the close; a skipped one only the close.
        public static void showRewardedVideo(CBLocation location)
        {
            string answer = Environment.GetEnvironmentVariable("GAME_ADS_ANSWER");
            NextFrame.Run(() =>
            {
                if (answer == "failed")
                {
                    didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
                }
                else if (answer == "skipped")
                {
                    didCloseRewardedVideo?.Invoke(location);
                }
                else
                {
                    didCompleteRewardedVideo?.Invoke(location, 0);
                    didCloseRewardedVideo?.Invoke(location);
                }
            });
        }
    }
}
