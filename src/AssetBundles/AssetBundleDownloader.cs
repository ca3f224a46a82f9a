/*
 * Base class for loading one named prefab from a versioned asset bundle. The constructor builds
 * the bundle's download address from the platform name and the bundle name. LoadDLC fetches the
 * bundle through AssetBundleGameManager and reports the outcome through one of three virtual
 * handlers. The handlers are empty here, so subclasses decide what each outcome does.
 */
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleDownloader
    {
        protected const string AssetBundlesOutputPath = "/AssetBundles/";

        #region fields

        protected string _assetBundleName;
        protected string _assetName;
        protected int _version;
        protected string _url = "https://bundles.example/AssetBundles/{0}/{1}";
        protected int _index;
        protected AssetBundle bundle;

        #endregion fields

        public AssetBundleDownloader(string assetBundleName, string assetName, int version, int index)
        {
            this._assetBundleName = assetBundleName;
            this._assetName = assetName;
            this._version = version;
            this._index = index;

            // Fills the template's two slots: the platform folder goes first and the bundle name
            // second.
            this._url = string.Format(this._url, AssetBundleUtility.GetPlatformName(), this._assetBundleName);
        }

        public virtual bool IsCached()
        {
            if (AssetBundleGameManager.SimulateAssetBundleInEditor) return true;
            return Caching.IsVersionCached(this._url, this._version);
        }

        public virtual IEnumerator LoadDLC()
        {
            bundle = AssetBundleGameManager.GetAssetBundle(this._assetBundleName, this._version);
            // Downloads only when the first lookup finds nothing; a successful download registers
            // the bundle under the URL and version for the lookup that follows.
            if (!bundle)
                yield return AssetBundleGameManager.DownloadAssetBundle(this._url, this._version);

            bundle = AssetBundleGameManager.GetAssetBundle(this._url, this._version);

            //If not successful load bundle, finish coroutine
            if (!bundle)
            {
                Failed();
                yield break;
            }

            // An asset that is missing, or that is not a GameObject, gives null in both cases and
            // goes to PrefabNotFound.
            var prefab = bundle.LoadAsset(this._assetName) as GameObject;
            if (prefab)
            {
                Success(prefab);
            }
            else
            {
                PrefabNotFound();
            }
        }

        #region Handlers

        protected virtual void Success(GameObject prefab)
        {
        }

        protected virtual void PrefabNotFound()
        {
        }

        protected virtual void Failed()
        {
        }

        #endregion Handlers
    }
}
