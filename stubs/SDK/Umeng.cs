// Stand-in for the Umeng analytics SDK: writes each event as one log line.
using System.Collections.Generic;
using System.Linq;

namespace Umeng
{
    /// <summary>
    /// Every call here only writes a Unity log line or does nothing, whereas the Umeng SDK records
    /// these events and sends them to its service.
    /// </summary>
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            UnityEngine.Debug.Log(string.Format("[Umeng] start {0} {1}", appKey, channelId));
        }

        public static void SetLogEnabled(bool value)
        {
        }

        public static void Event(string eventId, string label)
        {
            UnityEngine.Debug.Log(string.Format("[Umeng] event {0} {1}", eventId, label));
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            UnityEngine.Debug.Log(string.Format("[Umeng] event {0} {1}", eventId, string.Join(",", attributes.Select(a => a.Key + "=" + a.Value))));
        }
    }

    public class GA
    {
        public static void StartLevel(string level)
        {
            UnityEngine.Debug.Log("[Umeng] level start " + level);
        }

        public static void FinishLevel(string level)
        {
            UnityEngine.Debug.Log("[Umeng] level finish " + level);
        }

        public static void FailLevel(string level)
        {
            UnityEngine.Debug.Log("[Umeng] level fail " + level);
        }
    }
}
