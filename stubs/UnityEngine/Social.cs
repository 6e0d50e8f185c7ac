// Stand-in for the Unity engine: Social (the Play Games platform), recording what the signed-in player reports.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    /// <summary>While nobody is signed in every report answers false and records nothing.</summary>
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
        public static Dictionary<string, long> ReportedScores { get; } = new Dictionary<string, long>();
        public static Dictionary<string, double> ReportedProgress { get; } = new Dictionary<string, double>();
        public static Dictionary<string, int> ReportedSteps { get; } = new Dictionary<string, int>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated) ReportedScores[board] = score;
            callback?.Invoke(localUser.authenticated);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (localUser.authenticated) ReportedProgress[achievementID] = progress;
            callback?.Invoke(localUser.authenticated);
        }

        /// <summary>For the Play Games stand-in: adds steps to an incremental achievement.</summary>
        internal static bool IncrementProgress(string id, int steps)
        {
            if (!localUser.authenticated) return false;
            ReportedSteps[id] = (ReportedSteps.TryGetValue(id, out var s) ? s : 0) + steps;
            return true;
        }
    }
}
