// Stand-in for the device's local notification plug-in: keeps the scheduled list so the host can print it.
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
    public class Action
    {
        public bool Foreground = true;

        public Action(string identifier, string title, MonoBehaviour handler)
        {
        }
    }

    public class Scheduled
    {
        public int id;
        public long delayMs;
        public long repeatMs;
        public string message;
    }

    public static List<Scheduled> scheduled = new List<Scheduled>();

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel, params Action[] actions)
    {
        // Only the id, delay, repeat interval and message are kept here, and nothing reaches the
        // device; the plug-in posts a real notification with its title, colour, sound and actions.
        Schedule(id, delayMs, 0, message);
    }

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel, params Action[] actions)
    {
        Schedule(id, delayMs, timeoutMs, message);
    }

    public static void ClearNotifications()
    {
        scheduled.Clear();
    }

    static void Schedule(int id, long delayMs, long repeatMs, string message)
    {
        scheduled.RemoveAll(n => n.id == id);
        scheduled.Add(new Scheduled { id = id, delayMs = delayMs, repeatMs = repeatMs, message = message });
    }
}
