/// <summary>
/// The zone passed to IAdvertisingBehavior.Show along with the advert kind.
/// </summary>
public enum AdvertsingZone
{
    INTERSTITIAL_ZONE,
    REWARD_ZONE
}
