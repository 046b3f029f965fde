// Stand-in for the Android local-notification service: scheduled notifications are recorded and printed; none is shown.
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications.Data;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        /// <summary>The notifications scheduled and not cancelled, by id (tests read this).</summary>
        internal static readonly Dictionary<int, NotificationParams> scheduled = new Dictionary<int, NotificationParams>();

        public static void SendCustom(NotificationParams notificationParams)
        {
            scheduled[notificationParams.Id] = notificationParams;
            Debug.Log("[Notifications] #" + notificationParams.Id + " in " + notificationParams.Delay + ": " + notificationParams.Title + " - " + notificationParams.Message);
        }

        public static void Cancel(int id)
        {
            if (scheduled.Remove(id)) Debug.Log("[Notifications] #" + id + " cancelled");
        }
    }
}

namespace Assets.SimpleAndroidNotifications.Data
{
    public sealed class NotificationParams
    {
        public int Id;
        public System.TimeSpan Delay;
        public string Title;
        public string Message;
        public Enums.NotificationIcon SmallIcon;
    }
}

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationIcon { Skull }
}
