/// <summary>
/// Maps a provider name to a new advertising implementation; any name other than "CHARTBOOST" or
/// "UNITY" returns null.
/// </summary>
public static class AdvertisingFactory
{
  public static IAdvertisingBehavior GetAdvertising(string provider)
  {
    switch (provider)
    {
      case "CHARTBOOST":
        return new ChartBoostProviderAdvertising();
      case "UNITY":
        return new UnityProviderAdvertising();
      default:
        return null;
    }
  }
}
