/*
 * A lazily created singleton component holds one static advertising provider and forwards init,
 * unload, callback and show calls to it.
 */
using UnityEngine;

public class AdvertisingManager : MonoBehaviour
{
  private static AdvertisingManager _instance;
  private static IAdvertisingBehavior _advertising;

  public static AdvertisingManager Instance
  {
    get
    {
      // The first access creates a new GameObject with this component; AddComponent runs OnEnable
      // at once, which initializes the provider.
      if (AdvertisingManager._instance == null)
        AdvertisingManager._instance = new GameObject("AdvertisingManager").AddComponent<AdvertisingManager>();
      return AdvertisingManager._instance;
    }
  }

  public IAdvertisingBehavior Advertising()
  {
    return AdvertisingManager._advertising;
  }

  private void OnEnable()
  {
    this.Init();
  }

  /// <summary>
  /// Always picks the Unity provider and replaces the static one on every enable; the other methods
  /// dereference it, so Init must run first.
  /// </summary>
  public void Init()
  {
    AdvertisingManager._advertising = AdvertisingFactory.GetAdvertising("UNITY");
    AdvertisingManager._advertising.Init();
  }

  public void UnLoad()
  {
    AdvertisingManager._advertising.UnLoad();
  }

  public void SetDelegate(GenericCallBack callbackHandleFinished, GenericCallBack callbackHandleSkipped, GenericCallBack callbackHandleFailed)
  {
    AdvertisingManager._advertising.SetDelegate(callbackHandleFinished, callbackHandleSkipped, callbackHandleFailed);
  }

  public void Show(AdvertsingType addType, AdvertsingZone zone, GenericCallBack callbackHandleFinished, bool show = true)
  {
    AdvertisingManager._advertising.Show(addType, zone, callbackHandleFinished, show);
  }
}
