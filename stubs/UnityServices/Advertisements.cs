// Stand-in for Unity Ads (UnityEngine.Advertisements): shows nothing but a console line, answers the next frame what
// GAME_ADS_ANSWER says: finished (default), skipped or failed.
using System;
using StubSupport;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        /// <summary>
        /// Ignores the placement and is ready as soon as Initialize has run, unlike Unity Ads,
        /// which waits for that placement's ad.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            string answer = Environment.GetEnvironmentVariable("GAME_ADS_ANSWER");
            ShowResult result = !IsReady(placementId) || answer == "failed" ? ShowResult.Failed : answer == "skipped" ? ShowResult.Skipped : ShowResult.Finished;
            Console.WriteLine("[Ads] " + placementId + ": " + result);
            NextFrame.Run(() => showOptions?.resultCallback?.Invoke(result));
        }
    }
}
