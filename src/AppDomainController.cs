/*
 * Keeps, for each app key in AppSettings.instance.appDomain, whether a linked app is installed,
 * and opens that app or its store page on request. DoAwake seeds _appLinkLocal with false for
 * every key and then checks each key. Start and each resume schedule RefreshAppLinks, which
 * rechecks all keys and broadcasts "mg_adChangeStateAppLink" for each key whose state changed.
 * CheckAppLink and GoAppLink both try Freemium first, then Full with Lite as fallback, then Lite.
 * Both store their finding in _appLinkLocal, which AppIsInstalled reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AppDomainController : GlobalSingletonBehaviour<AppDomainController>
{
    Dictionary<string, AppSettings.AppDomainSettings> _appDomains;
    Dictionary<string, bool> _appLinkLocal;
    bool _refreshStatus;


    protected override void DoAwake()
    {
        base.DoAwake();

        _appDomains = AppSettings.instance.appDomain;
        _appLinkLocal = new Dictionary<string, bool>();
        _refreshStatus = AppSettings.instance.refreshAppLinksInResume;

        foreach (var appKey in _appDomains.Keys)
        {

            // Added as false before the check, so the key exists even when CheckAppLink finds no
            // Freemium, Full or Lite entry and returns without writing.
            _appLinkLocal.Add(appKey, false);
            CheckAppLink(appKey);
        }
    }

    void Start()
    {
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(7, () => { RefreshAppLinks(); }));
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity passes true when pausing and false when resuming, so only a resume triggers the
        // delayed refresh, and only when refreshAppLinksInResume was set at Awake.
        if (pauseStatus || !_refreshStatus)
            return;
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(3, () => { RefreshAppLinks(); }));
    }

    public bool AppIsInstalled(String appKey, bool forceCheck = false)
    {
        if (forceCheck)
            CheckAppLink(appKey);

        // A key that was never configured in _appDomains yields false instead of throwing.
        return _appLinkLocal.ContainsKey(appKey) && _appLinkLocal[appKey];
    }

    public void RefreshAppLinks()
    {
        // The keys are copied first because CheckAppLink assigns through the indexer, which would
        // invalidate an enumerator over the live dictionary.
        var keys = new List<string>(_appLinkLocal.Keys);
        foreach (var appKey in keys)
        {
            var oldVal = _appLinkLocal[appKey];
            CheckAppLink(appKey);
            // Broadcasts only when the state changed, and only when some listener is registered
            // for the event.
            if (oldVal != _appLinkLocal[appKey])
                if (Messenger.eventTable.ContainsKey("mg_adChangeStateAppLink"))
                    Messenger.Broadcast<string,bool>("mg_adChangeStateAppLink",appKey,_appLinkLocal[appKey]);
        }
    }

    /// <summary>
    /// Returns true once a Freemium or Full entry was handled. Returns false for an empty or
    /// unknown key, when no entry matches, and also after the Lite-only branch has acted. An
    /// installed app is opened through its local URI; otherwise the store page opens. _appLinkLocal
    /// is updated here without any broadcast.
    /// </summary>
    public bool GoAppLink(String appKey)
    {
        if (String.IsNullOrEmpty(appKey))
            return false;

        if (!_appDomains.ContainsKey(appKey))
            return false;

        var app = _appDomains[appKey];

        var appLinks = app.appLinks;
        string appid, appidTemp, appUri;
        if (appLinks.ContainsKey(MageAppType.Freemium))
        {
            appid = appLinks[MageAppType.Freemium].appId;
            appUri = MgCommonUtils.GetAppLocalUri(appid);
            if (SysUtilsProxy.AppIsInstalled(appUri))
            {
                _appLinkLocal[appKey] = true;
                SysUtilsProxy.OpenApp(appUri, true);
            }
            else
            {
                _appLinkLocal[appKey] = false;
                MgCommonUtils.GetAppInStore(appid);
            }

            return true;
        }
        if (appLinks.ContainsKey(MageAppType.Full))
        {
            appid = appLinks[MageAppType.Full].appId;

            appUri = MgCommonUtils.GetAppLocalUri(appid);

            if (SysUtilsProxy.AppIsInstalled(appUri))
            {
                _appLinkLocal[appKey] = true;
                SysUtilsProxy.OpenApp(appUri, true);
            }
            else if (appLinks.ContainsKey(MageAppType.Lite))
            {
                appidTemp = appid;
                appid = appLinks[MageAppType.Lite].appId;
                appUri = MgCommonUtils.GetAppLocalUri(appid);

                if (SysUtilsProxy.AppIsInstalled(appUri))
                {
                    _appLinkLocal[appKey] = true;
                    SysUtilsProxy.OpenApp(appUri, true);
                }
                else
                {
                    _appLinkLocal[appKey] = false;

                    // Neither Full nor Lite is installed. An app running as Full sends the store
                    // to the Full id kept in appidTemp, and any other app type to the Lite id.
                    // Example: with Full link "A", Lite link "B" and active type Lite, the store
                    // opens for "B".
                    if (AppSettings.instance.appInfo.activeAppType == MageAppType.Full)
                        MgCommonUtils.GetAppInStore(appidTemp);
                    else
                        MgCommonUtils.GetAppInStore(appid);
                }
            }
            else
            {
                _appLinkLocal[appKey] = false;
                MgCommonUtils.GetAppInStore(appid);
            }

            return true;

        }
        if (appLinks.ContainsKey(MageAppType.Lite))
        {
            appid = appLinks[MageAppType.Lite].appId;
            appUri = MgCommonUtils.GetAppLocalUri(appid);

            if (SysUtilsProxy.AppIsInstalled(appUri))
            {
                _appLinkLocal[appKey] = true;
                SysUtilsProxy.OpenApp(appUri, true);
            }
            else
            {
                _appLinkLocal[appKey] = false;
                MgCommonUtils.GetAppInStore(appid);
            }
        }

        return false;
    }

    /// <summary>
    /// Records the installed state for appKey without opening anything; with a Full entry, an
    /// installed Lite app also counts. The result only tells whether a Freemium or Full entry
    /// exists, and callers here ignore it.
    /// </summary>
    bool CheckAppLink(String appKey)
    {
        if (String.IsNullOrEmpty(appKey))
            return false;

        if (!_appDomains.ContainsKey(appKey))
            return false;

        var app = _appDomains[appKey];

        var appLinks = app.appLinks;
        string appid = string.Empty;
        string appUri;

        if (appLinks.ContainsKey(MageAppType.Freemium))
        {
            appid = appLinks[MageAppType.Freemium].appId;
            appUri = MgCommonUtils.GetAppLocalUri(appid);
            _appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled(appUri);
            return true;
        }

        if (appLinks.ContainsKey(MageAppType.Full))
        {
            appid = appLinks[MageAppType.Full].appId;
            appUri = MgCommonUtils.GetAppLocalUri(appid);
            if (SysUtilsProxy.AppIsInstalled(appUri))
            {
                _appLinkLocal[appKey] = true;
            }
            else if (appLinks.ContainsKey(MageAppType.Lite))
            {
                appid = appLinks[MageAppType.Lite].appId;
                appUri = MgCommonUtils.GetAppLocalUri(appid);
                _appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled(appUri);
            }
            else
                _appLinkLocal[appKey] = false;

            return true;
        }

        if (appLinks.ContainsKey(MageAppType.Lite))
        {
            appid = appLinks[MageAppType.Lite].appId;
            appUri = MgCommonUtils.GetAppLocalUri(appid);
            _appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled(appUri);
        }

        return false;
    }
}
