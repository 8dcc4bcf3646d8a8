/*
 * Starts OneSignal push notifications when the PNS settings are enabled and carry an app id, and
 * relays each received notification as an AppState.EventTypes.pnsNotification broadcast. Without
 * such settings, it releases its own singleton after a delay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppPushController : GlobalSingletonBehaviour<AppPushController>
{

    /// <summary>
    /// Cached static delegate handed to OneSignal.Init, so every init reuses the same handler.
    /// </summary>
    static OneSignal.NotificationReceived nk;

    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        // A notification that arrives while no instance is alive is dropped.
        if (AppPushController._instance != null)
        {
            AppPushController._instance.DoNotification(message, additionalData, isActive);
        }
    }

    protected void DoNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.pnsNotification))
        {
            Messenger.Broadcast<string, Dictionary<string, object>, bool>(AppState.EventTypes.pnsNotification, message, additionalData, isActive);
        }
    }



    void Shutdown()
    {
        AppPushController.Release();
    }

    void Start()
    {
        var settings = AppSettings.instance.PNS;

        // Without usable push settings, Invoke calls Shutdown by name 7 seconds later, so renaming
        // Shutdown would silently skip the release.
        if (settings.enabled && !String.IsNullOrEmpty(settings.appId))
        {
            var appId = settings.appId;
            var googleProjectNumber = settings.googleProjectNumber;

            if (nk == null)
                nk = HandleNotification;

            OneSignal.Init(appId, googleProjectNumber, nk);
            OneSignal.EnableInAppAlertNotification(false);
            OneSignal.EnableNotificationsWhenActive(true);
        }
        else
            this.Invoke("Shutdown", 7f);
    }

}
