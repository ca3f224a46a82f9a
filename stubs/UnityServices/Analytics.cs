// Stand-in for Unity Analytics (UnityEngine.Analytics): calls go to the plain analytics log.
using System.Collections.Generic;
using StubSupport;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public enum Gender
    {
        Male,
        Female,
        Unknown
    }

    /// <summary>
    /// Each call here returns Ok whatever its input, unlike Unity, which can return other results
    /// such as NotInitialized or TooManyItems.
    /// </summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var pairs = new List<string> { "name=" + customEventName };
            pairs.AddRange(AnalyticsLog.Pairs(eventData));
            AnalyticsLog.Append("unity", "CustomEvent", pairs.ToArray());
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserBirthYear(int birthYear)
        {
            AnalyticsLog.Append("unity", "SetUserBirthYear", "birthYear=" + birthYear);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserGender(Gender gender)
        {
            AnalyticsLog.Append("unity", "SetUserGender", "gender=" + gender);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            AnalyticsLog.Append("unity", "SetUserId", "userId=" + userId);
            return AnalyticsResult.Ok;
        }
    }
}
