/*
 * Loads a surfer bundle for a download card and shows the result through its
 * DownloadContainerController. The container supplies the bundle details, runs the download
 * coroutine and displays progress, success or error. A prefab that is found is handed to
 * GameManager under the surfer index.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleSurferCardDownloader : AssetBundleDownloader
    {
        /// <summary>
        /// Only the container constructor sets this field; LoadDLC and every handler use it, so the
        /// four-argument constructor leaves them without a target.
        /// </summary>
        DownloadContainerController _downloadContainer;

        public AssetBundleSurferCardDownloader(string assetBundleName, string assetName, int version, int index) : base(assetBundleName, assetName, version, index)
        {
        }

        public AssetBundleSurferCardDownloader(DownloadContainerController downloadContainer) : base(downloadContainer.assetBundleVersion.assetBundleName, downloadContainer.assetBundleVersion.assetName, downloadContainer.assetBundleVersion.version, downloadContainer.assetBundleVersion.index)
        {
            this._downloadContainer = downloadContainer;
        }

        #region overrides

        public override IEnumerator LoadDLC()
        {
            // Always goes through DownloadAssetBundle, which returns after one frame when the
            // bundle is already registered. It runs on the container so the container's progress
            // bar is updated.
            yield return _downloadContainer.StartCoroutine(AssetBundleGameManager.DownloadAssetBundle(this._url, this._version, _downloadContainer.progressbar));

            bundle = AssetBundleGameManager.GetAssetBundle(this._url, this._version);

            //If not successful load bundle, finish coroutine
            if (!bundle) { Failed(); yield break; }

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

        protected override void Success(GameObject prefab)
        {
            GameManager.Instance.AddSurferAsset(_index, prefab);
            _downloadContainer.SetUISuccessDownload();
        }

        protected override void PrefabNotFound()
        {
            _downloadContainer.SetUIErrorDownload();
        }

        protected override void Failed()
        {
            _downloadContainer.SetUIErrorDownload();
        }

        #endregion

        /// <summary>
        /// Returns null until a download has succeeded and registered the request.
        /// </summary>
        public WWW GetWWW()
        {
            return AssetBundleGameManager.GetWWW(this._url, this._version);
        }
    }
}
