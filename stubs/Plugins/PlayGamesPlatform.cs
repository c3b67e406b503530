// Stand-in for the Google Play Games plug-in: a local sign-in and leaderboards kept in memory;
// the leaderboard screen is reported to the host instead of being drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }
            if (!boards.ContainsKey(board)) boards[board] = new List<long>();
            boards[board].Add(score);
            callback(true);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            List<long> scores = boards.ContainsKey(leaderboardId) ? new List<long>(boards[leaderboardId]) : new List<long>();
            scores.Sort((x, y) => y.CompareTo(x));
            EngineHost.Report("leaderboard: " + leaderboardId + (scores.Count == 0 ? " no scores" : " scores " + string.Join(", ", scores)));
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }
    }
}
