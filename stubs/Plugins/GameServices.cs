// Stand-ins for the game-service plug-ins (Ultimate Mobile's game services, Google Play, Game
// Center, Google Analytics): they keep what they are told in memory and print it.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public enum GPAchievementType { TYPE_STANDARD, TYPE_INCREMENTAL }

public class GPAchievement
{
    public GPAchievementType Type = GPAchievementType.TYPE_INCREMENTAL;
    public int TotalSteps = 100;
    public int CurrentSteps;
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    private readonly Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();

    public GPAchievement GetAchievement(string achievementId)
    {
        if (!achievements.ContainsKey(achievementId)) achievements[achievementId] = new GPAchievement();
        return achievements[achievementId];
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        GPAchievement achievement = GetAchievement(achievementId);
        achievement.CurrentSteps = Math.Min(achievement.TotalSteps, achievement.CurrentSteps + numsteps);
        Console.WriteLine("achievement " + achievementId + ": " + achievement.CurrentSteps + "/" + achievement.TotalSteps);
    }

    public void UnlockAchievementById(string achievementId)
    {
        GetAchievement(achievementId).CurrentSteps = GetAchievement(achievementId).TotalSteps;
        Console.WriteLine("achievement unlocked: " + achievementId);
    }
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    public void Connect()
    {
        Console.WriteLine("game services connected");
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        Console.WriteLine("leaderboard " + leaderboardId + ": " + (scores.ContainsKey(leaderboardId) ? scores[leaderboardId] : 0));
    }

    public void ShowLeaderBoardsUI()
    {
        Console.WriteLine("leaderboards: " + string.Join(", ", scores));
    }

    public void ShowAchievementsUI()
    {
        Console.WriteLine("achievements shown");
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        scores[leaderboardId] = Math.Max(score, scores.ContainsKey(leaderboardId) ? scores[leaderboardId] : 0);
        Console.WriteLine("score submitted: " + leaderboardId + " " + score);
    }

    public void UnlockAchievement(string achievementId)
    {
        Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievementId);
    }

    /// <summary>Progress in percent.</summary>
    public float GetAchievementProgress(string achievementId)
    {
        GPAchievement achievement = Singleton<GooglePlayManager>.Instance.GetAchievement(achievementId);
        return achievement.CurrentSteps * 100f / achievement.TotalSteps;
    }
}

public static class GameCenterManager
{
    public static void SubmitAchievement(float percent, string achievementId)
    {
        Console.WriteLine("achievement " + achievementId + ": " + percent + "%");
    }
}

namespace SA.Analytics.Google
{
    public class GA_Client
    {
        public void SendTransactionHit(string transactionId, string affiliation, string currencyCode, float revenue, float shipping, float tax)
        {
            Console.WriteLine("analytics transaction: " + revenue + " " + currencyCode);
        }
    }

    public static class GA_Manager
    {
        public static string ClientId = Guid.NewGuid().ToString();
        public static GA_Client Client = new GA_Client();

        public static void StartTracking()
        {
            Console.WriteLine("analytics tracking");
        }
    }
}
