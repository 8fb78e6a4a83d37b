// Stand-in for the local notifications plug-in (LocalNotificationsBinding): records and prints each
// notification it is asked to schedule.
using System;
using System.Collections.Generic;

public static class LocalNotificationsBinding
{
    /// <summary>Each scheduled notification's text and date.</summary>
    public static readonly List<KeyValuePair<string, DateTime>> scheduled = new List<KeyValuePair<string, DateTime>>();

    public static void scheduleNotification(string body, string action, int day, int month, int year, int hour, int minute)
    {
        DateTime when = new DateTime(year, month, day, hour, minute, 0);
        ServiceCallbacks.Print("LocalNotifications", "scheduleNotification", when.ToString("yyyy-MM-dd HH:mm"), body);
        scheduled.Add(new KeyValuePair<string, DateTime>(body, when));
    }
}
