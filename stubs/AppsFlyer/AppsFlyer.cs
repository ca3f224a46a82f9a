// Stand-in for the AppsFlyer SDK: calls go to the plain analytics log.
using System.Collections.Generic;
using StubSupport;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static void setAppsFlyerKey(string key)
    {
        AnalyticsLog.Append("appsflyer", "setAppsFlyerKey", "key=" + key);
    }

    public static void setAppID(string appleAppId)
    {
        AnalyticsLog.Append("appsflyer", "setAppID", "appleAppId=" + appleAppId);
    }

    public static void setIsDebug(bool isDebug)
    {
        AnalyticsLog.Append("appsflyer", "setIsDebug", "isDebug=" + isDebug);
    }

    /// <summary>
    /// Only logs here: nothing is ever sent to the named callback object, unlike the SDK, which
    /// delivers conversion data through it.
    /// </summary>
    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        AnalyticsLog.Append("appsflyer", "loadConversionData", "callbackObject=" + callbackObject,
            "callbackMethod=" + callbackMethod, "callbackFailedMethod=" + callbackFailedMethod);
    }

    public static void setCustomerUserID(string customerUserID)
    {
        AnalyticsLog.Append("appsflyer", "setCustomerUserID", "customerUserID=" + customerUserID);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var pairs = new List<string> { "eventName=" + eventName };
        pairs.AddRange(AnalyticsLog.Pairs(eventValues));
        AnalyticsLog.Append("appsflyer", "trackRichEvent", pairs.ToArray());
    }
}
