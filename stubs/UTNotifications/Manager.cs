// Stand-in for the UTNotifications push plugin: registration answers a token kept in push_token.txt under persistentDataPath.
using System;
using System.IO;
using StubSupport;
using UnityEngine;

namespace UTNotifications
{
    public abstract class Manager : MonoBehaviour
    {
        public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

        private static Manager _instance;

        public event OnSendRegistrationIdHandler OnSendRegistrationId;

        public static Manager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("UTNotificationsManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<LocalManager>();
                }
                return _instance;
            }
        }

        public abstract bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false);

        protected void SendRegistrationId(string providerName, string registrationId)
        {
            OnSendRegistrationId?.Invoke(providerName, registrationId);
        }
    }

    internal class LocalManager : Manager
    {
        /// <summary>
        /// Unlike the plugin, which registers with the platform's push service, this ignores every
        /// argument, always returns true and reports the stored token as FCM next frame.
        /// </summary>
        public override bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            string dir = Application.persistentDataPath;
            string path = Path.Combine(dir, "push_token.txt");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(path, Guid.NewGuid().ToString("N"));
            }
            string token = File.ReadAllText(path).Trim();
            NextFrame.Run(() => SendRegistrationId("FCM", token));
            return true;
        }
    }
}
