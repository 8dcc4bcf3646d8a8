/*
 * A touch opens a UIView prefab loaded from Resources, optionally after a parental gate and a
 * screen fade, and reports it through Messenger events. DoTouch sets the modeUIView bit in
 * AppState.UIViewMode and broadcasts beforeCreateUIView. OnAction then runs DoAction either
 * directly or between a fade-out and a fade-in. DoAction instantiates the cached prefab under
 * UIContainer and broadcasts showUIView. The mode bit is cleared again when the gate is cancelled
 * or when a closeUIView event carries the same mode.
 */
using UnityEngine;
using FullInspector;
using System;
using Mage.Effects;

/// <summary>
/// Вывод UIView с информацией о разработчике.
/// </summary>
[DisallowMultipleComponent]
public class SupportButton : ButtonWidget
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
        public string uriUIView = "UI/AboutMelrovik";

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

        private GameObject _handleView;
        private AppState _appState;

        /// <summary>
        /// Drives InspectorShowIf, so the transform fields appear once a container is set or will
        /// be auto-bound.
        /// </summary>
        private bool isUIContainer { get { return UIContainer != null || autoBindUIContainer; } }

        /// <summary>
        /// The result is cached in _handleView. A Lite app first tries the path with the enum name
        /// appended, so "UI/AboutMelrovik" becomes "UI/AboutMelrovikLite", and falls back to the
        /// plain path. A null result is not cached, so the next call loads again.
        /// </summary>
        private GameObject GetHandleUIView()
        {
            if (_handleView != null) return _handleView;

            if (AppSettings.Instance.appInfo.ActiveAppType == MageAppType.Lite)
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
        /// Only the matching mode clears its bit: with UIViewMode A|B and modeUIView B, the result
        /// is A.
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

        _appState = GlobalSingletonBehaviour<AppState>.Instance;
        Messenger.AddListener<MageAppUIViewMode>(AppState.EventTypes.closeUIView, OnCloseUIView);

        // GameObject.Find returns only an active object, so an inactive container is not bound
        // here.
        if (UIContainer == null && autoBindUIContainer)
        {
            UIContainer = GameObject.Find("UIContainer");
        }
    }

    protected override bool DoBreakTouch()
    {
        // отключает советующие / отрицательные эффекты при нажатии на кнопку
        widgetSettings.isTouchEffect = false;

        // A false canExecute, such as during a fade started by OnAction, blocks the touch.
        if (!widgetSettings.canExecute)
        {
            return true;
        }
        return false;
    }    

    /// <summary>
    /// Broadcasts showUIView even when no prefab loaded, with handle false in that case.
    /// </summary>
    protected  void DoAction()
    {
        if (_handleView == null)
        {
            _handleView = GetHandleUIView();
        }

        var handle = (_handleView != null);

        if (handle)
        {
            GameObject newUI = (GameObject) UnityEngine.Object.Instantiate(_handleView);
            // Unity's bool conversion is false for a missing or destroyed container; in that case
            // the instance stays where Instantiate placed it, with no parent.
            if ((bool) UIContainer)
            {
                // The inspector position is overwritten here, so every placement uses the local
                // offset (-41, -13, -7), and the field keeps that value afterwards.
                positionUIView.z = - 7.0f;
                positionUIView.x = -41;
                positionUIView.y = -13;
                newUI.transform.parent = UIContainer.transform;
                newUI.transform.localPosition = positionUIView;
                newUI.transform.localRotation = rotationUIView;
                newUI.transform.localScale = scaleUIView;
            }
        }

        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.showUIView))
        {
            Messenger.Broadcast(AppState.EventTypes.showUIView, modeUIView, handle);
        }
    }

        /// <summary>
        /// With fading, touches are disabled and the screen fades out. After fadingOutTime plus 0.2
        /// (0.7 for the default 0.5), DoAction runs and the fade-in starts. canExecute returns only
        /// after two more waits, of 1 and of fadingInTime.
        /// </summary>
        protected void OnAction()
        {
            if (!fading)
            {
                DoAction();
            }
            else
            {
                widgetSettings.canExecute = false;
                
                MgScreenFaderController.Run( MageAppFadingMode.OutContinued, fadingOutTime);


                StartCoroutine( MgCoroutineHelper.WaitThenCallback(fadingOutTime + 0.2f, () =>
                                                                       {
                    DoAction();

                    MgScreenFaderController.Run( MageAppFadingMode.In, fadingInTime);
                    StartCoroutine( MgCoroutineHelper.WaitThenCallback(1, () =>
                    {
                        StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingInTime, () => widgetSettings.canExecute = true));
                    }));
                }));
            }
        }
    
    protected override void DoTouch()
    {
        // The bit is set before the gate, so the mode counts as active while the gate is shown;
        // the cancel path below clears it again.
        _appState.UIViewMode |= modeUIView;

        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.beforeCreateUIView))
        {
            Messenger.Broadcast(AppState.EventTypes.beforeCreateUIView, modeUIView);
        }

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
}
