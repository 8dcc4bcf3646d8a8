/*
 * Global controller that checks whether the full-version app is installed, identified by a URL
 * from AppSettings. When it is installed, the controller clears the scene and shows a switch-app
 * view loaded from Resources. Requests arrive as FVTAction messages. CreateUIView starts
 * AsyncTrackApp, CloseUIView restarts the level, and OpenApp launches the other app or restarts
 * when it is missing. A restart broadcasts sysRestartApp, destroys the root objects apart from
 * this one and a few named ones, waits 3 s on a temporary camera, resets AppState and loads scene
 * 0. Returning from pause runs the check again.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FVTSwitchAppController : GlobalSingletonBehaviour<FVTSwitchAppController>
{
    /// <summary>
    /// Static, so it outlives scene loads: a restart clears it and DoDestroy sets it again. DoAwake
    /// runs the automatic check only while it is set.
    /// </summary>
    private static bool __firstParce = true;

    private GameObject _uiView;
    private string _afvUrl = string.Empty;

    private void RestartLevel()
    {
        if (__firstParce)
        {
            __firstParce = false;    
        }
        
        // Reset Actions
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.sysRestartApp))
        {
            Messenger.Broadcast(AppState.EventTypes.sysRestartApp);
        }

        CleanAppObject();

        // The temporary camera is created because CleanAppObject has destroyed every scene camera,
        // and cullingMask 0 makes it draw no objects.
        var tmpCamera = new GameObject("TmpCamera", typeof(Camera)).GetComponent<Camera>();
        tmpCamera.cullingMask = 0;
        tmpCamera.backgroundColor = Color.white;

        StartCoroutine(MgCoroutineHelper.WaitThenCallback(3, () =>
        {
            if (tmpCamera != null)
            {
                tmpCamera.gameObject.SetActive(false);
                Destroy(tmpCamera);
                tmpCamera = null;
            }
            
            var state = AppState.instance;
            state.ResetState();
            
            // Index 0 is the first scene in the build list; AppState is reset just before it
            // loads.
            SceneManager.LoadScene(0);
        }));
    }

    private void CleanAppObject()
    {
        var allObjects = FindObjectsOfType<Transform>();
        if (allObjects == null) { return; }

        // Only root objects are collected; destroying a root also destroys its children. The
        // controller itself, a few service objects named here and anything named with the "_auto_"
        // prefix are kept.
        var rootObjects = allObjects.Where(
            item => item.parent == null
                && item.gameObject != gameObject
                && item.gameObject.name != "prime[31]"
                && item.gameObject.name != "MessengerHelper"
                && item.gameObject.name != "_TaskManager"
                && item.gameObject.name != "MobileAppTracker"
                && !item.gameObject.name.StartsWith("_auto_"))
            .Select(item => item.gameObject).ToArray();

        if (rootObjects != null)
        {
            for (int i = 0, j = rootObjects.Length; i < j; i++)
            {
                // Deactivation hides the object at once, because Destroy only takes effect at the
                // end of the frame.
                rootObjects[i].SetActive(false);
                Destroy(rootObjects[i]);
                rootObjects[i] = null;
            }
        }
    }

    private IEnumerator AsyncTrackApp(int waitFrames)
    {
        // Returns without waiting when the view is already up or the other app is missing.
        if (_uiView != null) { yield break; }
        
        // app is not installed
        if (!SysUtilsProxy.AppIsInstalled(_afvUrl)) { yield break; }
        
        // Wait
        for (var i = 0; i < waitFrames; i++)
        {
            // Each null yield waits one frame: DoAwake passes 5, a CreateUIView action 1 and a
            // resume from pause 0.
            yield return null;
        }
        
        CleanAppObject();
        // One frame passes so the destroyed objects are gone before the view is created.
        yield return null;
        
        DoCreateUIView();
    }

    // Actions 

    private void OnAction(FVTAction action)
    {
        switch (action)
        {
            case FVTAction.CreateUIView:
                StartCoroutine(AsyncTrackApp(1));
                break;
                    
            case FVTAction.CloseUIView:
                DoCloseUIView();
                break;
            
            case FVTAction.OpenApp:
                DoOpenApp();
                break;
        
            default:
                Debug.LogError("FVTSwitchAppController:OnAction not support " + action);
                break;
        }
    }

    private void DoCreateUIView()
    {
        if (_uiView != null) { return; }

        // A portrait screen such as 1080x1920 loads "UI/SwitchAppUIView_P"; landscape loads the
        // plain path.
        var path = "UI/SwitchAppUIView";
        if (Screen.width < Screen.height)
        {
            path += "_P";    
        }
        
        var res = Resources.Load(path);
        // A missing resource leaves _uiView null, so a later call can try again.
        if (res == null) { return; }

        _uiView = Instantiate(res, Vector3.zero, Quaternion.identity) as GameObject;

        if (_uiView == null)
        {
            // A loaded asset that is not a GameObject gives null from the cast, and the app then
            // restarts.
            DoCloseUIView();
        }
    }

    private void DoCloseUIView()
    {
        // The reference is cleared first; RestartLevel then destroys the view along with the other
        // root objects.
        _uiView = null;
        RestartLevel();
    }

    private void DoOpenApp()
    {
        if (SysUtilsProxy.AppIsInstalled(_afvUrl))
        {
            SysUtilsProxy.OpenApp(_afvUrl, true);
        }
        else
        {
            DoCloseUIView();
        }
    }

    protected override void DoAwake()
    {
        base.DoAwake();
        
        var appAppfullVersionId = AppSettings.instance.appInfo.fullVersionAppId;
        // An id that is empty or shorter than 9 characters removes the controller, so no listener
        // is registered and no check runs.
        if (string.IsNullOrEmpty(appAppfullVersionId) || appAppfullVersionId.Length < 9) // Предотвращение возникновения сбоя
        {
            Destroy(gameObject);
            return;   
        }
        
        Messenger.AddListener<FVTAction>(AppState.EventTypes.fvtAction, OnAction);
        
        _afvUrl = AppSettings.instance.appInfo.GetFullVersionAppUrl();

        if (__firstParce && SysUtilsProxy.AppIsInstalled(_afvUrl))
        {
            StartCoroutine(AsyncTrackApp(5));
        }
    }

    protected override void DoDestroy()
    {
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.fvtAction))
        {
            Messenger.RemoveListener<FVTAction>(AppState.EventTypes.fvtAction, OnAction);
        }

        // Restores the flag so the next controller instance runs the automatic check again.
        __firstParce = true;
        
        base.DoDestroy();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // On resume, an installed app brings up the view, and a view left open after the app was
        // removed triggers a restart.
        if (!pauseStatus)
        {
            if (SysUtilsProxy.AppIsInstalled(_afvUrl))
            {
                StartCoroutine(AsyncTrackApp(0));
            }
            else if(_uiView != null)
            {
                DoCloseUIView();
            }
        }
    }
}
