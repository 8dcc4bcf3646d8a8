// Stand-in for the OneSignal 1.x push plug-in: no push service here, so Init only records the app id and the handler (a test may call it to deliver a notification).
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static string appId { get; private set; }
    public static NotificationReceived notificationDelegate { get; private set; }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        OneSignal.appId = appId;
        notificationDelegate = inNotificationDelegate;
    }

    public static void EnableInAppAlertNotification(bool enable) { }

    public static void EnableNotificationsWhenActive(bool enable) { }
}
