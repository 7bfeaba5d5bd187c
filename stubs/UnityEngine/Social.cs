// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms(.Impl), the sign-in service behind the leaderboards and achievements:
// a local user that signs in at once; reported scores (per board, best first) and achievement progress are kept and answered back.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser s_User = new LocalUser();
        static readonly Dictionary<string, List<IScore>> s_Scores = new Dictionary<string, List<IScore>>();
        static readonly Dictionary<string, Achievement> s_Achievements = new Dictionary<string, Achievement>();

        public static ILocalUser localUser => s_User;

        // Refused (false) until the user has signed in.
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (s_User.authenticated)
            {
                if (!s_Scores.TryGetValue(board, out List<IScore> list)) s_Scores[board] = list = new List<IScore>();
                list.Add(new Score(board, score));
                list.Sort((a, b) => b.value.CompareTo(a.value));
            }
            callback?.Invoke(s_User.authenticated);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (s_User.authenticated)
            {
                if (!s_Achievements.TryGetValue(achievementID, out Achievement a)) s_Achievements[achievementID] = a = new Achievement(achievementID, progress);
                a.percentCompleted = Math.Max(a.percentCompleted, progress);
            }
            callback?.Invoke(s_User.authenticated);
        }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) =>
            callback?.Invoke(s_Scores.TryGetValue(leaderboardID, out List<IScore> list) ? list.ToArray() : new IScore[0]);

        public static void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new List<IAchievement>(s_Achievements.Values).ToArray());

        /// <summary>
        /// Unity opens the active platform's leaderboard or achievements interface in these two
        /// calls; here both bodies are empty and do nothing.
        /// </summary>
        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }

        internal static void Reset()
        {
            s_User = new LocalUser();
            s_Scores.Clear();
            s_Achievements.Clear();
        }
    }
}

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

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public string userName => "Player";
        public string id => "local";
        public bool authenticated { get; private set; }

        /// <summary>
        /// A real sign-in can fail and report false; this stub always signs in at once and reports
        /// true.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    public class Score : IScore
    {
        public Score(string leaderboardID, long value)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
        }
        public string leaderboardID { get; set; }
        public long value { get; set; }
    }

    public class Achievement : IAchievement
    {
        public Achievement(string id, double percentCompleted)
        {
            this.id = id;
            this.percentCompleted = percentCompleted;
        }
        public string id { get; set; }
        public double percentCompleted { get; set; }
    }
}
