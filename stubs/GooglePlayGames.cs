// Stand-in for the Google Play Games Unity plug-in (GooglePlayGames, GooglePlayGames.BasicApi): a
// sign-in and leaderboard service for one local player. Sign-in succeeds, reported scores keep the
// best per leaderboard, and the leaderboard screen is printed. No registry serves the plug-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        sealed class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get; private set; }

        public ILocalUser localUser { get; } = new LocalPlayer();

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!best.TryGetValue(board, out long kept) || score > kept) best[board] = score;
            callback(true);
        }

        public void ShowLeaderboardUI(string board) =>
            Console.WriteLine("[play games] leaderboard " + board + ": " + (best.TryGetValue(board, out long kept) ? kept.ToString() : "no score"));
    }
}
