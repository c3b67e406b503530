// Stand-in for the Umeng analytics plug-in: the session and level events are kept in memory and,
// while logging is on, reported to the host (events recorded before logging was switched on are
// reported when it is, as the plug-in sends its session after start-up).
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        static readonly List<string> events = new List<string>();
        static int reported;
        static bool logEnabled;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("session start, app key " + appKey + ", channel " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            logEnabled = value;
            Flush();
        }

        internal static void Record(string e)
        {
            events.Add(e);
            Flush();
        }

        static void Flush()
        {
            while (logEnabled && reported < events.Count) EngineHost.Report("analytics: " + events[reported++]);
        }
    }

    public static class GA
    {
        public static void StartLevel(string level)
        {
            Analytics.Record("start level " + level);
        }

        public static void FinishLevel(string level)
        {
            Analytics.Record("finish level " + level);
        }
    }
}
