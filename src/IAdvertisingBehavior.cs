/// <summary>
/// Contract for an ad provider that reports each advert's outcome through GenericCallBack callbacks
/// for finished, skipped or failed results.
/// </summary>
public interface IAdvertisingBehavior
{
    void Init();
    void UnLoad();
    void SetDelegate(GenericCallBack callbackHandleFinished, GenericCallBack callbackHandleSkipped, GenericCallBack callbackHandleFailed);
    void Show(AdvertsingType addType, AdvertsingZone zone, GenericCallBack callbackHandleFinished, bool show = true);
}
