// Stand-in for Unity Ads (UnityEngine.Advertisements): shows nothing but a console line, answers the next frame.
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
        // Test hook: the result of the next shown ad; reset to Finished once used.
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? NextResult : ShowResult.Failed;
            NextResult = ShowResult.Finished;
            Console.WriteLine("[Ads] " + placementId + ": " + result);
            NextFrame.Run(() => showOptions?.resultCallback?.Invoke(result));
        }
    }
}
