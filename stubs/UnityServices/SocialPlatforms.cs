// Stand-in for Unity's social platform API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local sign-in whose first
// GAME_SOCIAL_SIGNIN prompts of a launch (default 0) the player dismisses.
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
        private int _prompts;

        public void Authenticate(Action<bool> callback)
        {
            int.TryParse(Environment.GetEnvironmentVariable("GAME_SOCIAL_SIGNIN"), out int dismissed);
            userName = Environment.UserName;
            id = "local:" + Environment.UserName;
            authenticated = _prompts++ >= dismissed;
            NextFrame.Run(() => callback?.Invoke(authenticated));
        }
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
        private static LocalUser _localUser = new LocalUser();

        public static ILocalUser localUser => _localUser;

        // A launch starts signed out, with no prompt dismissed yet.
        internal static void ResetState() => _localUser = new LocalUser();

        /// <summary>
        /// Only prints a line and answers true on the next frame, even when the user is not signed
        /// in, whereas Unity passes the score to the active social platform.
        /// </summary>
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
