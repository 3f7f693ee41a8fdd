// Stand-in for the GameAnalytics SDK (analytics service): events are logged, not sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics: " + progressionStatus + " " + progression01 + " " + score);
        }
    }
}
