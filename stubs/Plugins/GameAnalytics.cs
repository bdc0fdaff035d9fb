// Stand-in for the analytics service: an event is only logged.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) =>
            Debug.Log("GameAnalytics: " + status + " " + progression01);
    }
}
