// Stand-in for the Facebook SDK (Facebook.Unity): sign-in and graph answers come from the profile file named by GAME_FACEBOOK_PROFILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using StubSupport;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    internal class FbResult : IGraphResult, ILoginResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }

        public static FbResult FromData(object data)
        {
            string raw = JsonConvert.SerializeObject(data);
            return new FbResult { RawResult = raw, ResultDictionary = JsonWalker.Parse(raw) as Dictionary<string, object> };
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }

        public override string ToString()
        {
            return "AccessToken UserId=" + UserId;
        }
    }

    public sealed class FB
    {
        private static Dictionary<string, object> _profile;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        // An app start: the stand-in keeps no token between runs, so no one is signed in yet.
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            AccessToken.CurrentAccessToken = null;
            _profile = null;
            NextFrame.Run(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        /// <summary>
        /// No dialog shows and the permissions are ignored: sign-in succeeds at once with the
        /// profile file's id, or answers cancelled when no file is set or found, whereas the SDK
        /// asks the user.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string path = Environment.GetEnvironmentVariable("GAME_FACEBOOK_PROFILE");
            var result = new FbResult();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                result.Cancelled = true;
                result.RawResult = "{\"cancelled\":true}";
            }
            else
            {
                _profile = (Dictionary<string, object>)JsonWalker.Parse(File.ReadAllText(path));
                string id = _profile["id"].ToString();
                AccessToken.CurrentAccessToken = new AccessToken { UserId = id, TokenString = "token-" + id };
                result = FbResult.FromData(new { access_token = AccessToken.CurrentAccessToken.TokenString, user_id = id });
            }
            NextFrame.Run(() => callback?.Invoke(result));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // Answers from the loaded profile with no network call and ignores the HTTP method and
            // form data; only the me, me/friends and picture paths are known.
            FbResult result = IsLoggedIn ? Answer(query) : new FbResult { Error = "Not logged in" };
            NextFrame.Run(() => callback?.Invoke(result));
        }

        private static FbResult Answer(string query)
        {
            string path = query.TrimStart('/');
            int mark = path.IndexOf('?');
            string fields = "";
            if (mark >= 0)
            {
                var args = path.Substring(mark + 1).Split('&').Select(a => a.Split('=')).Where(a => a.Length == 2);
                fields = args.Where(a => a[0] == "fields").Select(a => Uri.UnescapeDataString(a[1])).FirstOrDefault() ?? "";
                path = path.Substring(0, mark);
            }
            if (path == "me")
            {
                var asked = fields.Split(',').Select(f => f.Trim());
                return FbResult.FromData(_profile.Where(p => asked.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value));
            }
            if (path == "me/friends")
            {
                object friends = _profile.TryGetValue("friends", out var list) ? list : new List<object>();
                return FbResult.FromData(new Dictionary<string, object> { { "data", friends } });
            }
            if (path.EndsWith("/picture"))
            {
                // A blank 100x100 texture, not the user's picture that the Graph API sends.
                return new FbResult { RawResult = "", Texture = new Texture2D(100, 100, TextureFormat.RGBA32, false) };
            }
            return new FbResult { Error = "Unsupported query: " + query };
        }
    }
}
