// Stand-in support shared by the SDK stand-ins: the analytics log, the next-frame runner and the JSON walker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace StubSupport
{
    internal static class AnalyticsLog
    {
        // One line per call: "<sdk> <method> key=value ...", in analytics.log under persistentDataPath.
        public static void Append(string sdk, string method, params string[] pairs)
        {
            string dir = Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            string line = string.Join(" ", new[] { sdk, method }.Concat(pairs));
            File.AppendAllText(Path.Combine(dir, "analytics.log"), line + "\n");
        }

        public static string[] Pairs<T>(IEnumerable<KeyValuePair<string, T>> values)
        {
            return values == null ? new string[0] : values.Select(p => p.Key + "=" + p.Value).ToArray();
        }
    }

    // Runs queued actions in the Update of the frame after they were queued.
    internal class NextFrame : MonoBehaviour
    {
        private static NextFrame _instance;
        private readonly List<(int frame, Action action)> _queue = new List<(int, Action)>();

        public static void Run(Action action)
        {
            if (_instance == null)
            {
                var go = new GameObject("SdkRunner");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<NextFrame>();
            }
            _instance._queue.Add((Time.frameCount, action));
        }

        private void Update()
        {
            var due = _queue.Where(q => q.frame < Time.frameCount).ToList();
            _queue.RemoveAll(q => q.frame < Time.frameCount);
            foreach (var q in due)
            {
                q.action();
            }
        }
    }

    // MiniJSON-like shapes: objects Dictionary<string, object>, arrays List<object>, integers long,
    // other numbers double, strings (dates stay strings), bools, null; null when the text is not JSON.
    internal static class JsonWalker
    {
        public static object Parse(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
                return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
