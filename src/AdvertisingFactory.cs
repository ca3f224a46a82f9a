public static class AdvertisingFactory
{
  public static IAdvertisingBehavior GetAdvertising(string provider)
  {
    switch (provider)
    {
      case "CHARTBOOST":
        return (IAdvertisingBehavior) new ChartBoostProviderAdvertising();
      case "UNITY":
        return (IAdvertisingBehavior) new UnityProviderAdvertising();
      default:
        return (IAdvertisingBehavior) null;
    }
  }
}
