/// <summary>
/// The kind of advert passed to IAdvertisingBehavior.Show: interstitial video or rewarded video.
/// </summary>
public enum AdvertsingType
{
    VIDEO_INTERSTITIAL,
    REWARDED_VIDEO
}
