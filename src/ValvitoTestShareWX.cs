/*
 * A share button that marks its UIView mode in AppState and broadcasts beforeCreateUIView. After
 * an optional parental gate it runs OnAction, which clears that mode bit and calls DoAction either
 * at once or between a fade-out and a fade-in. DoAction uses Unity's Android Java bridge. A
 * closeUIView listener, registered in DoAwake and removed in DoDestroy, also clears the mode bit
 * when the event carries the same mode.
 */
using FullInspector;
using Beldero.Utils;
using System;
using UnityEngine;
using Mage.Effects;

/// <summary>
/// Button that calls shareWX on the current Android activity with ValvitoLoadPic.iosPicUrl, after
/// an optional parental gate and fade.
/// </summary>
[DisallowMultipleComponent]
public class ValvitoTestShareWX : ButtonWidget
{
    #region Действие кнопки

        /// <summary>
        /// Родительский объект, для загружаемого UIView
        /// </summary>
        [InspectorHeader("Настройки создания UIView")]
        [InspectorCategory("Action")]
        [InspectorName("UIContainer")]
        [InspectorTooltip("Родительский объект для загружаемого префаба UIView")]
        public GameObject UIContainer;

        /// <summary>
        /// Авто-привязка родительского объекта через GameObject.Find("UIContainer") если не задан родительский объект явно.
        /// </summary>
    [InspectorCategory("Action")]
    [InspectorName("Auto Bind UIContainer")]
        public bool autoBindUIContainer = true;

        /// <summary>
        /// Путь загружаемого префаба UIView.
        /// </summary>
        [InspectorCategory("Action")]
        public string uriUIView = "UI/infoUIView";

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
        /// <summary>
        /// Режим отображения UIView.
        /// </summary>
        [InspectorComment("Режим отображения UIView")]
        public MageAppUIViewMode modeUIView;

        #region FormFading
        [InspectorCategory("Action")]
        [InspectorComment("Эффект перехода")]
        public bool fading = false;

        [InspectorCategory("Action")]
        [InspectorShowIf("fading")]
        public float fadingOutTime = 0.5f;

        [InspectorCategory("Action")]
        [InspectorShowIf("fading")]
        public float fadingInTime = 0.5f;
        #endregion

        /// <summary>
        /// Holds the loaded prefab across calls to GetHandleUIView.
        /// </summary>
        private GameObject _handleView;
        private AppState _appState;
    	private Screenshotter screenshotter;

        /// <summary>
        /// Drives InspectorShowIf for the transform fields: they are shown when a container is set
        /// or auto-binding is on.
        /// </summary>
        private bool isUIContainer { get { return UIContainer != null || autoBindUIContainer; } }

        /// <summary>
        /// The result is cached in _handleView. A Lite app tries uriUIView plus "Lite" first, e.g.
        /// "UI/infoUIViewLite", then the plain path. A failed load leaves null, so the next call
        /// retries.
        /// </summary>
        private GameObject GetHandleUIView()
        {
            if (_handleView != null) return _handleView;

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

        /// <summary>
        /// Clears only its own bit: UIViewMode A|B with modeUIView B leaves A; other modes are
        /// ignored.
        /// </summary>
        void OnCloseUIView(MageAppUIViewMode mode)
        {
            if (mode != modeUIView) return;

            _appState.UIViewMode &= ~modeUIView;
        }
    #endregion
    protected override void DoAwake()
    {
        base.DoAwake();

        screenshotter = SceneObjects.FirstComponent<Screenshotter>();

        _appState = GlobalSingletonBehaviour<AppState>.instance;
        // Registered once per instance; DoDestroy removes it.
        Messenger.AddListener<MageAppUIViewMode>(AppState.EventTypes.closeUIView, OnCloseUIView);

        if (UIContainer == null && autoBindUIContainer)
        {
            // Find matches only an active object named UIContainer.
            UIContainer = GameObject.Find("UIContainer");
        }
    }

    /// <summary>
    /// Refuses the touch while execution is off, any UIView is shown, or widgets are locked.
    /// </summary>
    protected override bool DoBreakTouch()
    {
        if (!widgetSettings.canExecute
            || _appState.IsShowUIView
            || _appState.lockWidgets)
        {
            return true;
        }

        return false;
    }    

    protected  void DoAction()
    {
        Debug.Log("Valvito Test ------------- ShareWX");
        Debug.Log("点击了分享朋友圈按钮");
        // The Java class and activity are fetched on every call, and the URL is read when the call
        // is made.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("shareWX",ValvitoLoadPic.iosPicUrl);
    }

    protected void OnAction()
    {
        // The mode bit is cleared before acting, so after a touch the mode does not stay set in
        // UIViewMode.
        _appState.UIViewMode &= ~modeUIView;

        if (!fading)
        {
            DoAction();
        }
        else
        {
            // With fading, touches stay off from here. The screen fades out, then after
            // fadingOutTime plus 0.2 (0.7 by default) DoAction and the fade-in run. canExecute
            // returns only after further waits of 1 and of fadingInTime.
            widgetSettings.canExecute = false;

            MgScreenFaderController.Run(MageAppFadingMode.OutContinued, fadingOutTime);

            StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingOutTime + 0.2f, () =>
            {
                DoAction();

                MgScreenFaderController.Run(MageAppFadingMode.In, fadingInTime);
                StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, () =>
                {
                    StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingInTime, () => widgetSettings.canExecute = true));
                }));
            }));
        }
    }

    protected override void DoTouch()
    {
        // The same three conditions as DoBreakTouch are checked again here, returning before the
        // mode bit or any event is touched.
        if (!widgetSettings.canExecute
            || _appState.IsShowUIView
            || _appState.lockWidgets)
        {
            return;
        }

        _appState.UIViewMode |= modeUIView;
        
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.beforeCreateUIView))
        {
            Messenger.Broadcast(AppState.EventTypes.beforeCreateUIView, modeUIView);
        }

        // If the gate passes, OnAction runs. If it is cancelled, the bit set above is cleared and
        // cancelCreateUIView is broadcast.
        if (widgetSettings.parentalGate)
        {
            _appState.parentalGateSvc.CreateUIView(p =>
            {
                OnAction();
            },
            r =>
            {
                _appState.UIViewMode &= ~ modeUIView;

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
        // The listener is removed only when closeUIView still has an entry in the event table.
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView))
        {
            Messenger.RemoveListener<MageAppUIViewMode>(AppState.EventTypes.closeUIView, OnCloseUIView);
        }
    }
}
