/*
 * Button that follows the app link under appKey through AppDomainController and shows localAppLink
 * or storeAppLink depending on whether that app is installed. The state is read at start and kept
 * current by "mg_adChangeStateAppLink" broadcasts when addListenerRefreshAppLink is set. It is
 * rechecked on each touch before the link is followed, behind a parental gate when one is
 * required.
 */
using UnityEngine;
using System;
using FullInspector;

public class OpenAppLinkButton : ButtonWidget
{
    [InspectorCategory("Action"),InspectorMargin(16)]
    public string appKey;

    [InspectorCategory("Action"),InspectorTooltip("Сделать актиным GameObject, когда AppLink локальная(приложение установленно)")]
    public GameObject localAppLink;

    [InspectorCategory("Action"),InspectorTooltip("Сделать актиным GameObject, когда AppLink магазтна(приложение не установленно)")]
    public GameObject storeAppLink;

    private MageAppType _appType;

    private bool _appIsInstalled;
    protected bool AppIsInstalled
    {
        set
        {
            _appIsInstalled = value;

            if (localAppLink != null)
                localAppLink.SetActive(_appIsInstalled);

            if (storeAppLink != null)
                storeAppLink.SetActive(!_appIsInstalled);

            // The gate is required only for a store link in a Full app. A missing app with active
            // type Full gives true; an installed app or any other type gives false. This relies on
            // DoAwake setting _appType before DoStart first uses this setter.
            widgetSettings.parentalGate = !_appIsInstalled;
            widgetSettings.parentalGate = widgetSettings.parentalGate && _appType == MageAppType.Full;
        }
    }

    [InspectorCategory("Action"),InspectorMargin(16), InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.Instance.lockWidgets")]
    public bool ignoreLockWidget;
    [InspectorCategory("Action")]
    public bool addListenerRefreshAppLink = true;

    private void OnRefreshAppLink(string a_appKey, bool isInstalled)
    {
        if (appKey == a_appKey)
            AppIsInstalled = isInstalled;
    }

    protected override void DoAwake()
    {
        _appType = AppSettings.instance.appInfo.activeAppType;

        if (addListenerRefreshAppLink)
            Messenger.AddListener<string,bool>("mg_adChangeStateAppLink", OnRefreshAppLink);
    }

    protected override void DoStart()
    {
        AppIsInstalled = AppDomainController.instance.AppIsInstalled(appKey);
    }

    protected override bool DoBreakTouch()
    {
        // Touch is refused while widgets are locked globally, unless ignoreLockWidget is set, and
        // whenever canExecute is false.
        return
            (!ignoreLockWidget && AppState.instance.lockWidgets)
            || !widgetSettings.canExecute;
    }


    protected override void DoTouch()
    {
        AppIsInstalled = AppDomainController.instance.AppIsInstalled(appKey, true);

        if (widgetSettings.parentalGate)
        {
            // The link is followed only from the gate's callback, whose argument goes unused.
            AppState.instance.parentalGateSvc.CreateUIView((p) =>
                {
                    AppDomainController.instance.GoAppLink(appKey);
                });
        }
        else
            AppDomainController.instance.GoAppLink(appKey);
    }

    protected override void DoDestroy()
    {
        if (addListenerRefreshAppLink && Messenger.eventTable.ContainsKey("mg_adChangeStateAppLink"))
            Messenger.RemoveListener<string,bool>("mg_adChangeStateAppLink", OnRefreshAppLink);
    }
}
