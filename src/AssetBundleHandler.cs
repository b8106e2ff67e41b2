/*
 * Loads asset bundles either from the streaming-assets folder or by download. DownloadBundle runs
 * the download as a coroutine on this component, so the component must stay active until it
 * finishes. The result reaches the caller only through the callback, as a success flag and a
 * bundle that is null on failure. Failures are also reported as GameAnalytics design events.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class AssetBundleHandler : MonoBehaviour
{
    public T GetAsset<T>(AssetBundle bundle, string assetName) where T : UnityEngine.Object
    {
        return bundle.LoadAsset<T>(assetName);
    }
    public void GetAssetAsync(AssetBundle bundle)
    {
    }
    public void DownloadBundle(string url, string bundleName, Hash128 hash, uint crc,
        int timeOut, bool showLoading, Action<bool, AssetBundle> callback)
    {
        StartCoroutine(DownloadAssetBundle(url, bundleName, hash, crc, timeOut, showLoading, callback));
    }

    IEnumerator DownloadAssetBundle(string url, string bundleName, Hash128 hash,
        uint crc, int timeOut, bool showLoading, Action<bool, AssetBundle> callback)
    {
        if (showLoading)
        {
            Linker.Link.LoadPanel.Show("بارگذاری...");
        }
        // The request URL is url and bundleName joined as plain strings, so url must already end
        // with its separator. The hash and crc are handed to Unity for its versioned bundle cache.
        using (UnityWebRequest uwr = UnityWebRequest.GetAssetBundle(url + bundleName, hash, crc))
        {
            uwr.timeout = timeOut;
            yield return uwr.SendWebRequest();
            // The loading panel is hidden before the result is checked, so it closes on failure as
            // well as on success.
            if (showLoading)
            {
                Linker.Link.LoadPanel.Hide();
            }
            try
            {
                // On failure the callback gets (false, null). The event then reports the build
                // info, the error message, and whether this hash was already cached for the same
                // joined URL, in reverse format order {2}, {1}, {0}.
                if (!String.IsNullOrEmpty(uwr.error) || uwr.isNetworkError)
                {
                    callback(false, null);
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("error:downloadBundle:err_Exst_{2}:{1}:{0}",
                        AmirzaBuildInfo.GetBuildInfo(), GameManager.ReportMessage(uwr.error), Caching.IsVersionCached(url + bundleName, hash)));
                }
                else
                {
                    callback(true, DownloadHandlerAssetBundle.GetContent(uwr));
                }
            }
            catch (Exception ex)
            {
                callback(false, null);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("error:downloadBundle:catch:{1}:{0}",
                        AmirzaBuildInfo.GetBuildInfo(), GameManager.ReportMessage(ex.ToString())));
            }
        }
    }

    /// <summary>
    /// Returns null both when Unity cannot load the file and when loading throws, so callers only
    /// need a null check.
    /// </summary>
    public AssetBundle LoadLocalBundle(string name)
    {
        try
        {
            Debug.Log("LoadLocalBundle: " + name);
            var asset = AssetBundle.LoadFromFile(System.IO.Path.Combine(Application.streamingAssetsPath, name));
            if (asset == null)
            {
                Debug.Log("Failed to load AssetBundle! | " + name);
                return null;
            }
            return asset;
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// The cache key is the full URL. To match DownloadBundle, pass url + bundleName, as the error
    /// report does.
    /// </summary>
    public bool BundleCacheExist(string url, Hash128 hash)
    {
        return Caching.IsVersionCached(url, hash);
    }
}
