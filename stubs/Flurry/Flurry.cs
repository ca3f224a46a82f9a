// Stand-in for the Flurry analytics SDK (namespace Analytics): calls go to the plain analytics log.
using StubSupport;
using UnityEngine;

namespace Analytics
{
    public enum LogLevel
    {
        CriticalOnly,
        Debug,
        All
    }

    public enum EventRecordStatus
    {
        Failed,
        Recorded
    }

    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        // Made on first access on its own kept object, as Unity singletons are.
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }

    public sealed class Flurry : MonoSingleton<Flurry>
    {
        /// <summary>
        /// Returns a fixed Recorded in this stub, whereas the SDK returns the status that the
        /// native library reports.
        /// </summary>
        public EventRecordStatus LogEvent(string eventName)
        {
            AnalyticsLog.Append("flurry", "LogEvent", "eventName=" + eventName);
            return EventRecordStatus.Recorded;
        }

        public void SetLogLevel(LogLevel level)
        {
            AnalyticsLog.Append("flurry", "SetLogLevel", "level=" + level);
        }

        public void StartSession(string iOSApiKey, string androidApiKey)
        {
            AnalyticsLog.Append("flurry", "StartSession", "iOSApiKey=" + iOSApiKey, "androidApiKey=" + androidApiKey);
        }
    }

    public static class FlurryAndroid
    {
        public static void SetLogEnabled(bool isEnabled)
        {
            AnalyticsLog.Append("flurry", "SetLogEnabled", "isEnabled=" + isEnabled);
        }
    }
}
