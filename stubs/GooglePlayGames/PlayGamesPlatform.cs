// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): sign-in always succeeds; scores and achievements are kept in memory and printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        static PlayGamesPlatform()
        {
            Host.onReset += () => Instance = new PlayGamesPlatform();
        }

        private PlayGamesPlatform()
        {
        }

        public static void Activate()
        {
            Social.Active = Instance;
            Console.WriteLine("Google Play Games: activated");
        }

        public ILocalUser localUser => new LocalUser();

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            string key = board ?? "";
            if (!bestScores.TryGetValue(key, out long best) || score > best)
            {
                bestScores[key] = score;
            }
            Console.WriteLine("Google Play Games: score " + score + " reported to leaderboard " + key + " (best " + bestScores[key] + ")");
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            string key = achievementID ?? "";
            achievements[key] = progress;
            Console.WriteLine("Google Play Games: achievement " + key + " progress " + progress.ToString(CultureInfo.InvariantCulture));
            callback?.Invoke(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Google Play Games: achievements {" + string.Join(", ", achievements.Select(a => a.Key + "=" + a.Value.ToString(CultureInfo.InvariantCulture))) + "}");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            string key = leaderboardId ?? "";
            if (bestScores.TryGetValue(key, out long best))
            {
                Console.WriteLine("Google Play Games: leaderboard " + key + " best score " + best);
            }
            else
            {
                Console.WriteLine("Google Play Games: leaderboard " + key + " has no scores");
            }
        }

        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("Google Play Games: signed in");
                callback?.Invoke(true);
            }
        }
    }
}
