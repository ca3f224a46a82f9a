// Stand-in for the Unity engine: Application, Debug, SystemInfo, Screen, PlayerPrefs, JsonUtility, Resources and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        IPhonePlayer = 8,
        Android = 11
    }

    public sealed class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "gamedata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Fixed at Android, where Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string bundleIdentifier => "com.example.surf";
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.LogWriter.WriteLine(message);
        }

        public static void LogError(object message)
        {
            EngineHost.LogWriter.WriteLine("[Error] " + message);
        }
    }

    public sealed class SystemInfo
    {
        /// <summary>
        /// A fixed string; Unity gives an identifier per device.
        /// </summary>
        public static string deviceUniqueIdentifier => "device-0001";
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _file;

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (file != _file)
                {
                    _file = file;
                    _values = new Dictionary<string, object>();
                    if (File.Exists(file))
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties())
                        {
                            JToken v = p.Value;
                            _values[p.Name] = v.Type == JTokenType.Integer ? (int)v : v.Type == JTokenType.Float ? (float)v : (object)(string)v;
                        }
                    }
                }
                return _values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            File.WriteAllText(_file, JsonConvert.SerializeObject(_values));
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values.Clear();
            File.WriteAllText(_file, "{}");
        }

        /// <summary>
        /// Empty because Set and DeleteAll already write the file; Unity keeps changes in memory
        /// until Save or a normal quit.
        /// </summary>
        public static void Save()
        {
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft rules apply: public properties and dictionaries are written too, while
        /// Unity's JsonUtility takes only public and [SerializeField] fields of serializable types.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            _assets[path] = asset;
        }

        // Returns the registered asset, or its component of the requested type, as Unity does for prefabs.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!_assets.TryGetValue(path, out Object asset) || !asset)
            {
                return null;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return go.GetComponent(systemTypeInstance);
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { _isDone = true };
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
