// Stand-in for Google Play Games (GooglePlayGames): once activated it is Social.Active; a local
// player signs in at once, the best score of each leaderboard is kept, and the leaderboard UI
// prints them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        public static bool DebugLogEnabled;
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public ILocalUser localUser => user;

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
            callback(user.authenticated);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[leaderboard]");
            foreach (var score in scores) Console.WriteLine("  " + score.Key + ": " + score.Value);
        }

        public void SignOut() => user.authenticated = false;

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; internal set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }
    }
}
