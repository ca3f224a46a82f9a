/*
 * Starts its container's surfer card download when the component starts, and waits as a coroutine
 * until LoadDLC finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SurferCardDownloader : MonoBehaviour
{
    public DownloadContainerController downloadContainer;
    private AssetBundles.AssetBundleSurferCardDownloader downloader;
    private WWW www;
    public Slider progressbar;

    // Use this for initialization
    IEnumerator Start()
    {
        downloader = new AssetBundles.AssetBundleSurferCardDownloader(this.downloadContainer);
        yield return downloader.LoadDLC();
    }
}
