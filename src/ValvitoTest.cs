/*
 * Photo button: a touch sets the modeUIView bit, broadcasts beforeCreateUIView and passes an
 * optional parental gate and fade. After 1 s it plays a sound and asks the Screenshotter to grab a
 * frame. Once Screenshotter.valvitoHasPic turns true, Update starts Do, which 0.5 s later
 * instantiates the view prefab under UIContainer and broadcasts showUIView. The static isBeginning
 * lets one photo run at a time across all instances; DoPhoto sets it and Do clears it. A
 * closeUIView listener clears the mode bit when a view with the same mode closes.
 */
using System;
using System.Collections;

using System.Collections.Generic;
using FullInspector;
using Mage.Effects;
using UnityEngine;

[DisallowMultipleComponent]
public class ValvitoTest : ButtonWidget
{
    [InspectorCategory("Action")]
    [InspectorHeader("Настройки создания UIView")]
    [InspectorName("UIContainer")]
    [InspectorTooltip("Родительский объект для загружаемого префаба UIView")]
    public GameObject UIContainer;

    [InspectorCategory("Action")]
    [InspectorName("Auto Bind UIContainer")]
    public bool autoBindUIContainer = true;

    [InspectorCategory("Action")]
    public string uriUIView = "UI/infoUIView";

    [InspectorCategory("Action")]
    [InspectorComment(CommentType.None, "Режим отображения UIView")]
    public MageAppUIViewMode modeUIView;


    // -----------------------------------------
    [InspectorCategory("Action")]
    [InspectorShowIf("isUIContainer")]
    [InspectorTooltip("Относительно родительский объект UIContainer")]
    [InspectorName("Position UIView")]
    public Vector3 positionUIView = Vector3.zero;

    [InspectorCategory("Action")]
    [InspectorShowIf("isUIContainer")]
    [InspectorTooltip("Относительно родительский объект UIContainer")]
    [InspectorName("Scale UIView")]
    public Vector3 scaleUIView = Vector3.one;

    [InspectorCategory("Action")]
    [InspectorShowIf("isUIContainer")]
    [InspectorTooltip("Относительно родительский объект UIContainer")]
    [InspectorName("Rotation UIView")]
    public Quaternion rotationUIView = Quaternion.identity;

    [InspectorCategory("Action")]
    [InspectorComment(CommentType.None, "Эффект перехода")]
    public bool fading;

    /// <summary>
    /// Prefab cache, filled on first use by GetHandleUIView.
    /// </summary>
    private GameObject _handleView;
    
    private AppState _appState;

    private Screenshotter screenshotter;
    public AudioClip Sound_Photo;

    private SpriteGUIWidget screenshot_widget;
    private GameObject screenshot_widget_off;
    private SpriteGUIWidget.CollisionModes screenshot_collision;

    /// <summary>
    /// Read by the InspectorShowIf attributes to show the placement fields only when a container is
    /// set or auto-bound.
    /// </summary>
    private bool isUIContainer
    {
        get
        {
            return UIContainer != null || autoBindUIContainer;
        }
    }

    // Static
    public static bool isBeginning = false;

    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingOutTime = 0.5f;

    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingInTime = 0.5f;

    private GameObject GetHandleUIView()
    {
        if (_handleView != null) { return _handleView; }

        // A Lite app first tries the path with the type name appended, so "UI/infoUIView" becomes
        // "UI/infoUIViewLite", and falls back to the plain path.
        if (AppSettings.instance.appInfo.activeAppType == MageAppType.Lite)
        {
            var liteUri = uriUIView + Enum.GetName(typeof(MageAppType), MageAppType.Lite);
            _handleView = Resources.Load<GameObject>(liteUri);
            
            if (_handleView == null)
            {
                _handleView = Resources.Load<GameObject>(uriUIView);
            }
        }
        else
        {
            _handleView = Resources.Load<GameObject>(uriUIView);
        }

        return _handleView;
    }

    private void OnCloseUIView(MageAppUIViewMode mode)
    {
        // Only closes for this widget's own mode clear the bit, so views with other modes keep
        // their flags.
        if (mode != modeUIView) { return; }
        _appState.UIViewMode &= ~modeUIView;
    }
    
    protected override void DoAwake()
    {
        base.DoAwake();
        
		// Looked up once here; DoPhoto skips the capture while it is null.
		screenshotter = Beldero.Utils.SceneObjects.FirstComponent<Screenshotter>(true, true);
		
        _appState = AppState.instance;
        Messenger.AddListener<MageAppUIViewMode>(AppState.EventTypes.closeUIView, OnCloseUIView);


        if (UIContainer == null && autoBindUIContainer)
        {
            // Auto-binding looks up a scene object by the name "UIContainer".
            UIContainer = GameObject.Find("UIContainer");
        }
    }

    protected override bool DoBreakTouch()
    {
        // Unlike ActiveUIView, touches are also rejected while any UI view is shown.
        return !widgetSettings.canExecute || _appState.IsShowUIView || _appState.lockWidgets;
    }

    // Порядок действий: Показ UIView -> создать UIView
    protected void DoAction()
    {
        Debug.Log("Valvito Test ------------ " + isBeginning);
        test();
    }

    private void test()
    {
        StartCoroutine("DoPhoto");
    }

    private IEnumerator DoPhoto()
    {
        // The guard is checked after the 1 s wait, so of two touches within that second only the
        // first continues.
        yield return new WaitForSeconds(1);
        Debug.Log("Valvito Test ------------ DoAction");
        if (isBeginning)
        {
            yield break;
        }
        else
        {
            isBeginning = true;
        }

        // A capture starts only when no screenshot encoding is in progress, which the encoding
        // state of 0 shows.
        if (screenshotter != null && Screenshotter.ScreenshotEncodingState == 0)
        {
            //set t as 0
            if (ScenarioPlayer.global_vars.ContainsKey("[t]"))
            {
                // The scenario variable "[t]" is reset only if it is already defined.
                ScenarioPlayer.SetVar("[t]", "0", false);
            }
            ScenarioUtils.PlaySound(Sound_Photo);
            screenshotter.GrabFrame("Screenshots/", true);

            SetScreenshotActive(false);
        }
    }

    void Update()
    {
        if (Screenshotter.valvitoHasPic == true)
        {        
            // Do clears valvitoHasPic before its first yield, and StartCoroutine runs it up to
            // that yield at once, so each time the flag is raised exactly one Do starts.
            StartCoroutine("Do");
        }
    }
    IEnumerator Do()
    {
        Screenshotter.valvitoHasPic = false;
        yield return new WaitForSeconds(0.5f);
        if (_handleView == null)
        {
            _handleView = GetHandleUIView();
        }
        // showUIView is broadcast even when no prefab loads, with isShow false.
        bool isShow = _handleView != null;
        
        if (isShow)
        {
            var valvito = (GameObject)GameObject.Instantiate(_handleView);
            if (UIContainer)
            {
                
                // Setting parent keeps the world pose, so the local values set next place the view
                // relative to the container.
                valvito.transform.parent = UIContainer.transform;
                
                valvito.transform.localPosition = positionUIView;
                valvito.transform.localRotation = rotationUIView;
                valvito.transform.localScale = scaleUIView;    
            }

                        
        }
        
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.showUIView))
        {
            Messenger.Broadcast(AppState.EventTypes.showUIView, modeUIView, isShow);
        }

        // Clearing the guard here allows the next photo.
        isBeginning = false;
        
    }

    private void SetScreenshotActive(bool state)
    {
        if (screenshot_widget == null) { return; }

        // Turning the widget on is allowed only while no encoding runs: with encoding in progress,
        // true becomes false and the off state is used.
        state &= Screenshotter.ScreenshotEncodingState == 0;
        
        if (state)
        {
            screenshot_widget.CollisionMode = screenshot_collision;
            screenshot_widget.GetComponent<Renderer>().enabled = true;

            if (screenshot_widget_off != null)
            {
                screenshot_widget_off.GetComponent<Renderer>().enabled = false;
            }
        }
        else
        {
            screenshot_widget.CollisionMode = SpriteGUIWidget.CollisionModes.None;
            screenshot_widget.GetComponent<Renderer>().enabled = false;

            if (screenshot_widget_off != null)
            {
                screenshot_widget_off.GetComponent<Renderer>().enabled = true;
            }
        }
    }

    protected void OnAction()
    {
        if (fading == false)
        {
            DoAction();
            return;
        }

        // The fade works as in ActiveUIView: the action runs at fadingOutTime + 0.2 s, and touches
        // re-enable 1 + fadingInTime seconds after that.
        widgetSettings.canExecute = false;
        MgScreenFaderController.Run(MageAppFadingMode.OutContinued, fadingOutTime);

        StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingOutTime + 0.2f, () =>
        {
            DoAction();
            MgScreenFaderController.Run(MageAppFadingMode.In, fadingInTime);
            StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, () =>
            {
                StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingInTime, () =>
                {
                    widgetSettings.canExecute = true;
                }));
            }));
        }));

    }

    protected override void DoTouch()
    {
        if (!widgetSettings.canExecute || _appState.IsShowUIView || _appState.lockWidgets) { return; }

        // The bit is set before the gate, and the rejection callback clears it.
        _appState.UIViewMode |= modeUIView;
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.beforeCreateUIView))
        {
            Messenger.Broadcast(AppState.EventTypes.beforeCreateUIView, modeUIView);
        }

        if (widgetSettings.parentalGate)
        {
            _appState.parentalGateSvc.CreateUIView(p => {
                OnAction();
            },
            r => {
                _appState.UIViewMode &= ~modeUIView;
                if (Messenger.eventTable.ContainsKey(AppState.EventTypes.cancelCreateUIView))
                {
                    Messenger.Broadcast(AppState.EventTypes.cancelCreateUIView, modeUIView);
                }
            });
        }
        else
        {
            OnAction();
        }
    }
    protected override void DoDestroy()
    {
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView))
        {
            // The listener is removed only while the event is still in the table.
            Messenger.RemoveListener<MageAppUIViewMode>(AppState.EventTypes.closeUIView, OnCloseUIView);
        }
    }

}
