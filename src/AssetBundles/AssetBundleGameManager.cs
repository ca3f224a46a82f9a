/*
 * Static registry of downloaded asset bundles, keyed by URL and version. DownloadAssetBundle
 * fetches a bundle through Unity's cache and, on success, registers it together with its WWW
 * request. GetAssetBundle and GetWWW read that registry, and Unload releases an entry. Failed
 * downloads are recorded separately so HasError can report them. Callers run the download as a
 * coroutine and look the bundle up afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AssetBundles
{
    public static class AssetBundleGameManager
    {
        /// <summary>
        /// Each key is the URL with the version number appended as text; for example, a URL ending
        /// in /surfer with version 2 gives a key ending in /surfer2.
        /// </summary>
        private static Dictionary<string, AssetBundleRef> assetBundleRefs = new Dictionary<string, AssetBundleRef>();
        private static Dictionary<string, string> assetErrors = new Dictionary<string, string>();

        private class AssetBundleRef
        {
            public AssetBundle assetBundle;
            public int _version;
            public string _url;
            /// <summary>
            /// Kept so that Unload can dispose of the request that produced the bundle.
            /// </summary>
            public WWW _www;

            public AssetBundleRef(string url, int version, WWW www = null)
            {
                this._url = url;
                this._version = version;
                this._www = www;
            }
        }

        public static AssetBundle GetAssetBundle(string url, int version)
        {
            var keyName = url + version;
            AssetBundleRef bundleRef;
            if (assetBundleRefs.TryGetValue(keyName, out bundleRef))
                return bundleRef.assetBundle;

            return null;
        }

        public static IEnumerator DownloadAssetBundle(string url, int version, Slider progressbar = null)
        {
            var keyName = url + version;

            // When the key is already registered, this yields one frame and downloads nothing.
            if (assetBundleRefs.ContainsKey(keyName))
            {
                yield return null;
            }
            else
            {
                // Wait for the Caching system to be ready
                while (!Caching.ready) yield return null;

                // Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
                var www = WWW.LoadFromCacheOrDownload(url, version);

                // Polls once per frame; when a bar is given, it follows the request's progress
                // between 0 and 1.
                while (!www.isDone)
                {
                    if (progressbar != null)
                    {
                        if (!www.progress.Equals(0.5f))
                        {
                            progressbar.value = www.progress;
                        }
                    }

                    yield return null;
                }

                yield return www;

                // A failed download adds no registry entry, so GetAssetBundle keeps returning null
                // for this key while HasError reports the stored error text.
                if (www.error != null)
                {
                    assetErrors[keyName] = www.error;
                    yield break;
                }

                var abRef = new AssetBundleRef(url, version, www);
                abRef.assetBundle = www.assetBundle;
                assetBundleRefs.Add(keyName, abRef);
            }
        }

        public static void Unload(string url, int version, bool allObjects)
        {
            var keyName = url + version;
            AssetBundleRef bundleRef;
            if (assetBundleRefs.TryGetValue(keyName, out bundleRef))
            {
                bundleRef.assetBundle.Unload(allObjects);
                bundleRef.assetBundle = null;
                bundleRef._www.Dispose();
                assetBundleRefs.Remove(keyName);
                // Also clears any recorded error, so a later download of the same key starts
                // clean.
                assetErrors.Remove(keyName);
            }
        }

        public static bool HasError(string url, int version)
        {
            var keyName = url + version;
            string assetError;
            assetErrors.TryGetValue(keyName, out assetError);
            // A missing key leaves assetError null, which counts as no error.
            return !string.IsNullOrEmpty(assetError);
        }

        public static WWW GetWWW(string url, int version)
        {
            var keyName = url + version;

            AssetBundleRef bundleRef;

            if (assetBundleRefs.TryGetValue(keyName, out bundleRef))
                return bundleRef._www;

            return null;
        }

        /// <summary>
        /// Always false, so the editor-simulation branches in the downloaders never run.
        /// </summary>
        public static bool SimulateAssetBundleInEditor
        {
            get { return false; }
        }
    }
}
