using System;
using UnityEngine;

/// <summary>
/// The app's global state: which UI views are open (UIViewMode), the lock on all widgets, the
/// interface language, the class of the screen's shape and the parental gate. EventTypes names the
/// framework's Messenger events.
/// </summary>
public class AppState : GlobalSingletonBehaviour<AppState>
{
    /// <summary>
    /// The Messenger events of the framework.
    /// </summary>
    public static class EventTypes
    {
        public const string closeUIView = "closeUIView";
        public const string showUIView = "showUIView";
        public const string beforeCreateUIView = "beforeCreateUIView";
        public const string cancelCreateUIView = "cancelCreateUIView";
        public const string breakCloseUIView = "breakCloseUIView";
        public const string afterCloseUIView = "afterCloseUIView";
        public const string sysRestartApp = "sysRestartApp";
        public const string fvtAction = "fvtAction";
        public const string langUI = "langUI";
        public const string pnsNotification = "pnsNotification";
        public const string cpStampAction = "cpStampAction";
        public const string iapCreateUIView = "iapCreateUIView";
        public const string gfvCreateUIView = "gfvCreateUIView";
        public const string iapAfterCloseUIView = "iapAfterCloseUIView";
        public const string iapActionComplete = "iapActionComplete";
        public const string iapIdleRestored = "iapIdleRestored";
    }

    /// <summary>
    /// The parental gate. CreateUIView shows it (the ParentalGateView bit and its view,
    /// UI/parentalGateUIView_L) and asks the adult for three distinct digits 1-9 (digits). Answer
    /// with those digits, in any order, passes it and calls onPass; a wrong answer asks new digits
    /// and the gate stays. Cancel closes it and calls onCancel; either way the view goes. The
    /// callbacks get the gate.
    /// </summary>
    public class ParentalGate
    {
        readonly AppState _state;
        Action<ParentalGate> _onPass;
        Action<ParentalGate> _onCancel;
        GameObject _view;

        internal ParentalGate(AppState state)
        {
            _state = state;
        }

        public int[] digits { get; private set; }

        public void CreateUIView(Action<ParentalGate> onPass, Action<ParentalGate> onCancel = null)
        {
            _onPass = onPass;
            _onCancel = onCancel;
            digits = NewDigits();
            _state.UIViewMode |= MageAppUIViewMode.ParentalGateView;
            if (_view == null)
            {
                _view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/parentalGateUIView_L"));
            }
        }

        public bool Answer(params int[] picked)
        {
            if (!_state.IsShowParentalGate)
            {
                return false;
            }
            bool right = picked.Length == 3 && Array.TrueForAll(digits, d => Array.IndexOf(picked, d) >= 0);
            if (right)
            {
                Close(_onPass);
            }
            else
            {
                digits = NewDigits();
            }
            return right;
        }

        public void Cancel()
        {
            if (_state.IsShowParentalGate)
            {
                Close(_onCancel);
            }
        }

        internal void Close(Action<ParentalGate> callback)
        {
            _state.UIViewMode &= ~MageAppUIViewMode.ParentalGateView;
            UnityEngine.Object.Destroy(_view);
            _view = null;
            _onPass = null;
            _onCancel = null;
            if (callback != null)
            {
                callback(this);
            }
        }

        static int[] NewDigits()
        {
            int[] d = new int[3];
            for (int i = 0; i < 3; i++)
            {
                do
                {
                    d[i] = UnityEngine.Random.Range(1, 10);
                } while (Array.IndexOf(d, d[i], 0, i) >= 0);
            }
            return d;
        }
    }

    public MageAppUIViewMode UIViewMode = MageAppUIViewMode.None;
    public bool lockWidgets;

    ParentalGate _gate;
    MageAppUILang _lang = MageAppUILang.en;

    public ParentalGate parentalGateSvc
    {
        get { return _gate ?? (_gate = new ParentalGate(this)); }
    }

    public bool IsShowParentalGate
    {
        get { return (UIViewMode & MageAppUIViewMode.ParentalGateView) != 0; }
    }

    public bool IsShowUIView
    {
        get { return UIViewMode != MageAppUIViewMode.None; }
    }

    /// <summary>
    /// Starts as the settings' default language; a change is broadcast as langUI.
    /// </summary>
    public MageAppUILang CurrentLang
    {
        get { return _lang; }
        set
        {
            if (_lang == value)
            {
                return;
            }
            _lang = value;
            if (Messenger.eventTable.ContainsKey(EventTypes.langUI))
            {
                Messenger.Broadcast(EventTypes.langUI, value);
            }
        }
    }

    /// <summary>
    /// The class of the screen's shape, long side to short side, within 2 %.
    /// </summary>
    public MageAppAspectRatio aspect
    {
        get
        {
            float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Max(1, Mathf.Min(Screen.width, Screen.height));
            if (Mathf.Abs(ratio - 4f / 3f) < 0.02f) return MageAppAspectRatio.Aspect4by3;
            if (Mathf.Abs(ratio - 1.5f) < 0.02f) return MageAppAspectRatio.Aspect3by2;
            if (Mathf.Abs(ratio - 1.6f) < 0.02f) return MageAppAspectRatio.Aspect16by10;
            if (Mathf.Abs(ratio - 16f / 9f) < 0.02f) return MageAppAspectRatio.Aspect16by9;
            return MageAppAspectRatio.AspectOthers;
        }
    }

    protected override void DoAwake()
    {
        AppSettings settings = AppSettings.instance;
        if (settings != null && settings.UI != null)
        {
            _lang = settings.UI.defaultLang;
        }
    }

    /// <summary>
    /// Back to the start: no view open, widgets unlocked, the gate closed without a callback.
    /// </summary>
    public void ResetState()
    {
        if (IsShowParentalGate)
        {
            parentalGateSvc.Close(null);
        }
        UIViewMode = MageAppUIViewMode.None;
        lockWidgets = false;
    }
}
