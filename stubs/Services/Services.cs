// Stand-ins for services that are not rebuilt here: TalkingData analytics, the Google Mobile Ads
// manager and the leaderboard. Each prints what it is asked.
using System;
using System.Collections.Generic;
using System.Linq;

public static class TalkingDataGA
{
    public static void OnEvent(string actionId, Dictionary<string, object> parameters = null) =>
        Console.WriteLine("TalkingDataGA.OnEvent " + actionId +
                          (parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}"));
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) => Console.WriteLine("TDGAMission.OnBegin " + missionId);

    public static void OnCompleted(string missionId) => Console.WriteLine("TDGAMission.OnCompleted " + missionId);
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int number, double price) =>
        Console.WriteLine("TDGAItem.OnPurchase " + item + " x" + number + " for " + price);
}

namespace App.Src.Component
{
    /// <summary>No ad is served here: a video answers "no reward" unless a test's own call sets one.</summary>
    public class GoogleMobileAdsManager
    {
        public static GoogleMobileAdsManager Instance { get; } = new GoogleMobileAdsManager();

        /// <summary>For tests only: what the next videos answer.</summary>
        public bool RewardForTests { get; set; }

        public void ShowRewardBasedVideo(Action<bool> callback)
        {
            Console.WriteLine("GoogleMobileAdsManager.ShowRewardBasedVideo: " + (RewardForTests ? "reward" : "no reward"));
            callback(RewardForTests);
        }
    }
}

namespace Leaderboard
{
    public class LeaderboardManager
    {
        private static readonly LeaderboardManager instance = new LeaderboardManager();

        public static LeaderboardManager GetInstance() => instance;

        public LeaderboardManager Init() => this;

        public void ShowLeaderboard() => Console.WriteLine("LeaderboardManager.ShowLeaderboard");
    }
}
