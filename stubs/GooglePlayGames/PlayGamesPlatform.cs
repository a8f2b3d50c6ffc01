// Stand-in for the Google Play Games plug-in: sign-in succeeds as this machine's user; the service's
// achievements and best scores are kept while the program runs, and its "UI" prints them.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string id { get { return authenticated ? Environment.UserName : string.Empty; } }
            public string userName { get { return id; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("Play Games: signed in as " + userName);
                callback(true);
            }
        }

        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        LocalUser user = new LocalUser();
        SortedDictionary<string, double> achievements = new SortedDictionary<string, double>();
        SortedDictionary<string, long> scores = new SortedDictionary<string, long>();

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
        /// <summary>
        /// The configuration is ignored here, and a blank instance replaces any earlier one,
        /// dropping its sign-in, achievements and scores. The plug-in applies the configuration to
        /// its client.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void SignOut()
        {
            user.authenticated = false;
            Debug.Log("Play Games: signed out");
        }

        void Record(string id, double value, bool add, Action<bool> callback)
        {
            if (user.authenticated)
            {
                double old;
                achievements.TryGetValue(id, out old);
                achievements[id] = add ? old + value : Math.Max(old, value);
                Debug.Log("Play Games: achievement " + id + " = " + achievements[id]);
            }
            callback(user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Record(achievementID, progress, false, callback); }
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { Record(achievementID, steps, true, callback); }

        /// <summary>
        /// Keeps the higher score for each board whatever the board's order, while a Play Games
        /// leaderboard can rank lower scores first.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                long old;
                scores[board] = scores.TryGetValue(board, out old) ? Math.Max(old, score) : score;
                Debug.Log("Play Games: score " + score + " on " + board);
            }
            callback(user.authenticated);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games achievements:");
            foreach (var pair in achievements) Debug.Log("  " + pair.Key + " " + pair.Value);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games leaderboards:");
            foreach (var pair in scores) Debug.Log("  " + pair.Key + " " + user.userName + " " + pair.Value);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }

    // Types that the vendored plug-in files name.
    public enum ResponseStatus { Success = 1, InternalError = -2 }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public struct SavedGameMetadataUpdate
    {
    }
}
