/*
 * Surfer bundle loader used by AssetBundleGameDownloaderManager. It keeps the base LoadDLC and
 * reports each outcome back to that manager so the manager's pending-load count drops, registering
 * found prefabs with GameManager first.
 */
using AssetBundles;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleSurferDownloader : AssetBundleDownloader
    {
        /// <summary>
        /// Set only by the five-argument constructor, and every handler calls it.
        /// </summary>
        private AssetBundleGameDownloaderManager _downloader;

        public AssetBundleSurferDownloader(string assetBundleName, string assetName, int version, int index) : base(assetBundleName, assetName, version, index)
        {
        }

        public AssetBundleSurferDownloader(AssetBundleGameDownloaderManager downloader, string assetBundleName, string assetName, int version, int index) : base(assetBundleName, assetName, version, index)
        {
            _downloader = downloader;
        }

        #region overrides

        #region Handlers

        protected override void Success(GameObject prefab)
        {
            GameManager.Instance.AddSurferAsset(_index, prefab);
            _downloader.Success();
        }

        protected override void PrefabNotFound()
        {
            // The selected surfer can't be shown without its prefab, so the selection falls back
            // to surfer 0.
            if (GameManager.Instance.GoSurfSave.CurrentSurferIndex.Equals(_index))
            {
                GameManager.Instance.ChangeCurrentSurfer(0);
            }

            _downloader.PrefabNotFound();
        }

        protected override void Failed()
        {
            _downloader.Failed();
        }

        #endregion Handlers

        #endregion overrides
    }
}
