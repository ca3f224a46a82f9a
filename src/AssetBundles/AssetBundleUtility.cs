using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleUtility
    {
        // The folder under /AssetBundles/ that holds the bundles built for this platform.
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                default:
                    return Application.platform.ToString();
            }
        }
    }
}
