// Stand-in for the Unity engine: WWW (real HTTP, hosts redirected by GAME_HOSTS), WWWForm, AssetBundle and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(3), UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        private readonly Task _task;
        private byte[] _bytes = Array.Empty<byte>();
        private string _error;

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null)
        {
        }

        private static readonly List<Task> InFlight = new List<Task>();

        private WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile)
        {
            _task = Task.Run(() => Fetch(Redirect(url), postData, headers, cacheFile));
            InFlight.RemoveAll(t => t.IsCompleted);
            InFlight.Add(_task);
        }

        // At quit, requests already sent are let finish (OnApplicationQuit sends without waiting).
        internal static void FinishInFlight()
        {
            Task.WaitAll(InFlight.ToArray(), TimeSpan.FromSeconds(10));
            InFlight.Clear();
        }

        // The request is answered before anyone who looks at it goes on.
        public bool isDone
        {
            get
            {
                // Unity's isDone returns false while the download runs; this getter blocks on the
                // task instead, so it is always true and keepWaiting always false.
                _task.Wait();
                return true;
            }
        }

        /// <summary>
        /// Only 0 or 1 here; Unity's progress also gives values in between during a download.
        /// </summary>
        public float progress => _task.IsCompleted ? 1f : 0f;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? _error : null;
        public string text => isDone ? Encoding.UTF8.GetString(_bytes) : null;
        public AssetBundle assetBundle => error == null ? new AssetBundle(text.Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0)) : null;

        // The answer's buffer is let go.
        public void Dispose()
        {
            // Unity's Dispose also aborts a download still running; here a running request goes on
            // and only the bytes are dropped.
            _bytes = Array.Empty<byte>();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, null, null, CachePath(url, version));
        }

        internal static string CachePath(string url, int version)
        {
            string hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url))).Substring(0, 16);
            return Path.Combine(Application.persistentDataPath, "cache", hash + "_" + version);
        }

        // GAME_HOSTS="name=127.0.0.1:port,..." sends requests for those host names to this machine over http.
        private static string Redirect(string url)
        {
            var uri = new Uri(url);
            foreach (string pair in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(','))
            {
                string[] kv = pair.Split('=');
                if (kv.Length == 2 && string.Equals(kv[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    return "http://" + kv[1].Trim() + uri.PathAndQuery;
                }
            }
            return url;
        }

        private async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile)
        {
            if (cacheFile != null && File.Exists(cacheFile))
            {
                _bytes = File.ReadAllBytes(cacheFile);
                return;
            }
            try
            {
                var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                foreach (var h in headers ?? new Dictionary<string, string>())
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content?.Headers.Remove("Content-Type");
                        request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using HttpResponseMessage response = await Client.SendAsync(request);
                _bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (HttpRequestException)
            {
                _error = "Cannot connect to destination host";
            }
            catch (TaskCanceledException)
            {
                _error = "Request timeout";
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            if (cacheFile != null && _error == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                File.WriteAllBytes(cacheFile, _bytes);
            }
        }
    }

    public sealed class WWWForm
    {
        private readonly List<string> _fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", _fields));

        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    // A downloaded bundle file lists the names of the assets it holds, one a line; the assets are what the host registered.
    public sealed class AssetBundle : Object
    {
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _names;

        internal AssetBundle(IEnumerable<string> names)
        {
            _names = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
        }

        public static void RegisterAsset(string name, Object asset)
        {
            Assets[name] = asset;
        }

        public Object LoadAsset(string name)
        {
            return _names.Contains(name) && Assets.TryGetValue(name, out Object asset) ? asset : null;
        }

        /// <summary>
        /// Empty here, so nothing is released and assets already loaded stay usable; Unity frees
        /// the bundle and, given true, destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public sealed class Caching
    {
        public static bool ready => true;

        public static bool IsVersionCached(string url, int version) => File.Exists(WWW.CachePath(url, version));
    }
}
