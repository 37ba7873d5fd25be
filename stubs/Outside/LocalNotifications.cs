// Stand-in for the mobile local notifications plug-in (MobileLocalNotifications): scheduled
// notifications are recorded and printed; nothing reaches a device.
using System;
using System.Collections.Generic;

namespace MobileLocalNotifications
{
    public static class LocalNotificationsManager
    {
        public struct Notification
        {
            public int id;
            public long delaySeconds;
            public string title;
            public string message;
            public string ticker;
        }

        // The scheduled notifications (read by the host and tests).
        public static readonly List<Notification> notifications = new List<Notification>();

        // A notification with the id of an earlier one replaces it.
        public static void SendNotification(int id, long delaySeconds, string title, string message, string ticker)
        {
            notifications.RemoveAll(n => n.id == id);
            notifications.Add(new Notification { id = id, delaySeconds = delaySeconds, title = title, message = message, ticker = ticker });
            Console.WriteLine("[notification] #" + id + " in " + delaySeconds + " s: " + title + " - " + message);
        }

        public static void ClearLocalNotificationsInPanel()
        {
            notifications.Clear();
            Console.WriteLine("[notification] cleared");
        }
    }
}
