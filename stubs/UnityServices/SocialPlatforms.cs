// Stand-in for Unity's social platform API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local sign-in that always succeeds.
using System;
using StubSupport;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    internal class LocalUser : ILocalUser
    {
        public string userName { get; private set; } = "";
        public string id { get; private set; } = "0";
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            userName = Environment.UserName;
            id = "local:" + Environment.UserName;
            authenticated = true;
            NextFrame.Run(() => callback?.Invoke(true));
        }

        internal void SignOut() => authenticated = false;
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal class GameCenterPlatform
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser _localUser = new LocalUser();

        public static ILocalUser localUser => _localUser;

        // Test hook: the player signs out of the platform (the sign-in outlives EngineHost.Reset, as it is static).
        public static void SignOut() => _localUser.SignOut();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[Social] ReportScore board=" + board + " score=" + score);
            NextFrame.Run(() => callback?.Invoke(true));
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[Social] ShowLeaderboardUI");
        }
    }
}
