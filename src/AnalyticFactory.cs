/*
 * Maps a provider name to an analytics implementation; any name other than the two recognised ones
 * falls back to the Unity provider.
 */
using UnityEngine.Analytics;

public static class AnalyticFactory
{
    public static IAnalyticBehavior GetAnalytic(string provider)
    {
        switch (provider)
        {
            case "UNITY": return new UnityProviderAnalytic();
            case "APPSFLYER": return new AppsflyerProviderAnalytic();
            default:
                return new UnityProviderAnalytic();
        }
    }
}
