/*
 * Loads the surfer bundles that the player's level unlocks and that are already cached, then opens
 * the game scene once every load it started has reported back. _downloads counts loads in flight:
 * Start raises it for each load, and the downloader callbacks Success, PrefabNotFound and Failed
 * lower it, loading the scene when it reaches zero.
 */
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AssetBundleGameDownloaderManager : MonoBehaviour
{
    public List<AssetBundleVersion> assetBundlesVersion;
    private int _downloads;

    void Start()
    {
        foreach (var assetBundle in assetBundlesVersion)
        {
            if (assetBundle.enableLevel <= GameManager.Instance.GoSurfSave.PlayerLevel)
            {
                var downloader = new AssetBundleSurferDownloader(this, assetBundle.assetBundleName, assetBundle.assetName, assetBundle.version, assetBundle.index);

                if (downloader.IsCached())
                {
                    // Counted before the coroutine starts, because its first step runs inside
                    // StartCoroutine and may already call a handler.
                    _downloads++;
                    StartCoroutine(downloader.LoadDLC());
                }
                else
                {
                    // Uncached bundles are not downloaded here; if the selected surfer is one of
                    // them, the selection falls back to surfer 0.
                    if (GameManager.Instance.GoSurfSave.CurrentSurferIndex.Equals(assetBundle.index))
                    {
                        GameManager.Instance.ChangeCurrentSurfer(0);
                    }
                }
            }
        }

        // When nothing was started the count is still 0, so this opens the scene straight away.
        Redirect();
    }

    #region Handlers
    public void Success()
    {
        _downloads--;
        Redirect();
    }

    public void PrefabNotFound()
    {
        _downloads--;
        Redirect();
    }

    public void Failed()
    {
        _downloads--;
        if (_downloads <= 0)
        {
            GameManager.Instance.ChangeCurrentSurfer(0);
            SceneManager.LoadSceneAsync("game");
        }
    }
    #endregion

    public void Redirect()
    {
        if (_downloads <= 0)
        {
            SceneManager.LoadSceneAsync("game");
        }

    }
}
