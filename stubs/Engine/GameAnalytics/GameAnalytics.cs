// Stand-in for the GameAnalytics SDK (namespace GameAnalyticsSDK): events are recorded as
// "analytics" outside effects and kept in Events.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity { Undefined, Debug, Info, Warning, Error, Critical }

    public class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void NewDesignEvent(string eventName) { Send("design " + eventName); }

        public static void NewErrorEvent(GAErrorSeverity severity, string message) { Send("error " + severity + " " + message); }

        static void Send(string text)
        {
            Events.Add(text);
            OutsideEffects.Record("analytics", text);
        }
    }
}
