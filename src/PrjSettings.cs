/*
 * Project-wide settings stored as a ScriptableObject asset, loaded from Resources under
 * Settings/PrjSettings. They hold a brand and per-platform options such as the app store, optional
 * packages and debug switches. PrjSettingsContainer keeps one PrjPlatformSettings per
 * RuntimePlatform. On first access for the current platform it creates that entry as a shallow
 * copy of the defaults, so later edits to it leave the defaults unchanged. The static instance
 * accessor loads the asset once and falls back to a new instance if loading throws.
 * GetAssetNameToActivePlatform builds platform- and store-specific asset names from the active
 * entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

public class PrjSettings : ScriptableObject
{
    [Serializable]
    public class PrjSettingsContainer : BaseObject
    {
        [SerializeField, InspectorOrder(2),InspectorHidePrimary]
        private Dictionary<RuntimePlatform, PrjPlatformSettings> _platformSettings;

        [SerializeField, InspectorOrder(1),InspectorHidePrimary]
        MageAppBrand _brand = MageAppBrand.MAGE;

        /// <summary>
        /// These public properties wrap serialized private fields so the inspector can show and
        /// edit them with their own order, header and tooltip.
        /// </summary>
        [InspectorOrder(1.1), ShowInInspector]
        public MageAppBrand brand
        {
            get { return _brand; }
            set { _brand = value; }
        }

        /// <summary>
        /// Recomputed on every read and marked NotSerialized, so it is shown for reference and
        /// never stored.
        /// </summary>
        [InspectorOrder(1.2), ShowInInspector, NotSerialized]
        public RuntimePlatform activeRuntimePlatform { get { return MgUnityHelper.GetRuntimePlatform(); } }


        /// <summary>
        /// Enum.GetName gives the member name, for example "Android" for RuntimePlatform.Android.
        /// This string forms the platform part of the names built by GetAssetNameToActivePlatform.
        /// </summary>
        [NotSerialized]
        public string activeRuntimePlatformStr { get { return Enum.GetName(typeof(RuntimePlatform), activeRuntimePlatform); } }


        /// <summary>
        /// Template for new platform entries. Changing it affects only platforms whose entry hasn't
        /// been created yet.
        /// </summary>
        [SerializeField, InspectorOrder(2.2), InspectorMargin(16),InspectorHidePrimary]
        PrjPlatformSettings _defaultSettings = new PrjPlatformSettings();

        [InspectorOrder(2.1), ShowInInspector, InspectorHeader("Platform dependency settings"), InspectorMargin(16), InspectorDivider]
        public PrjPlatformSettings activePlatformSettings
        {
            // Reading this has a side effect: a missing dictionary or a missing entry for the
            // current platform is created from a copy of _defaultSettings. The caller then gets
            // the stored entry and can edit it in place.
            get
            {
                var key = activeRuntimePlatform;
                if (_platformSettings == null)
                    _platformSettings = new Dictionary<RuntimePlatform, PrjPlatformSettings>() { { key, _defaultSettings.ShallowCopy() } };

                if (!_platformSettings.ContainsKey(key))
                    _platformSettings.Add(key, _defaultSettings.ShallowCopy());

                return _platformSettings[key];
            }
            // Sets up the dictionary lazily, the same way as the getter, then stores value for the
            // current platform through SafeSet.
            private set
            {
                var key = activeRuntimePlatform;
                if (_platformSettings == null)
                    _platformSettings = new Dictionary<RuntimePlatform, PrjPlatformSettings>() { { key, _defaultSettings.ShallowCopy() } };

                _platformSettings.SafeSet(key, value);
            }
        }
    }

    [Serializable]
    public class PrjPlatformSettings : BaseObject
    {
        [SerializeField, InspectorOrder(1),InspectorHidePrimary]
        MageAppStore _appStore = MageAppStore.Default;

        [InspectorOrder(1.1), ShowInInspector]
        public MageAppStore appStore
        { get { return _appStore; } set { _appStore = value; } }

        #region 3rd party packages

        /// <summary>
        /// In a new PrjPlatformSettings, InputMT, PlayMaker, Uni2d and Push start enabled. Unity
        /// Analytics, IAP, gallery screenshot, OBB and all debug switches start disabled.
        /// </summary>
        [SerializeField, InspectorOrder(2),InspectorHidePrimary]
        bool _usingUnityAnalytics = false;
        [InspectorOrder(2.1), ShowInInspector,InspectorHeader("Unity packages"), InspectorMargin(4),
            InspectorTooltip("MAGE_ANALYTICS - Включение/Отключение Unity Analytics")]
        public bool usingUnityAnalytics { get { return _usingUnityAnalytics; } set { _usingUnityAnalytics = value; } }


        [SerializeField, InspectorOrder(3), InspectorHidePrimary]
        bool _usingInputMT = true;
        [InspectorOrder(3.1), ShowInInspector, InspectorHeader("Mage packages"), InspectorMargin(8),
            InspectorTooltip("MAGE_MT - InputMT для поддержки мультитач в проектах без мультитач")]
        public bool usingInputMT { get { return _usingInputMT; } set { _usingInputMT = value; } }


        [SerializeField, InspectorOrder(4),InspectorHidePrimary]
        bool _usingIAP = false;
        [InspectorOrder(4.1), ShowInInspector, InspectorHeader("3rd party packages"), InspectorMargin(8), InspectorName("using IAP")]
        public bool usingIAP { get { return _usingIAP; } set { _usingIAP = value; } }


        [SerializeField, InspectorOrder(5), InspectorHidePrimary]
        bool _usingPlayMaker = true;
        [InspectorOrder(5.1), ShowInInspector]
        public bool usingPlayMaker { get { return _usingPlayMaker; } set { _usingPlayMaker = value; } }


        [SerializeField, InspectorOrder(6), InspectorHidePrimary]
        bool _usingUni2d = true;
        [InspectorOrder(6.1), ShowInInspector]
        public bool usingUni2d { get { return _usingUni2d; } set { _usingUni2d = value; } }


        [SerializeField, InspectorOrder(7), InspectorHidePrimary]
        bool _usingPush = true;
        [InspectorOrder(7.1), ShowInInspector]
        public bool usingPush { get { return _usingPush; } set { _usingPush = value; } }

        [SerializeField, InspectorOrder(7.5), InspectorHidePrimary]
        bool _usingGalleryScreenshot = false;
        [InspectorOrder(7.51), ShowInInspector]
        public bool usingGalleryScreenshot { get { return _usingGalleryScreenshot; } set { _usingGalleryScreenshot = value; } }

        [SerializeField, InspectorOrder(8),InspectorHidePrimary]
        bool _usingOBB = false;
        [InspectorOrder(8.1), ShowInInspector, InspectorName("using OBB")]
        public bool usingOBB { get { return _usingOBB; } set {_usingOBB = value; } }

        #endregion

        #region debug settings

        [SerializeField, InspectorOrder(20),InspectorHidePrimary]
        bool _fileLog = false;
        [InspectorOrder(20.1), ShowInInspector,InspectorHeader("Debug settings"), InspectorMargin(8),
            InspectorTooltip("MAGE_FILE_LOG - запись сообщений unity console в файл Application.persistentDataPath/AppLogs.txt")]
        public bool fileLog { get { return _fileLog; } set { _fileLog = value; } }

        [SerializeField, InspectorOrder(21),InspectorHidePrimary]
        bool _mageDebug = false;
        [InspectorOrder(21.1), ShowInInspector, InspectorTooltip("MAGE_DEBUG - расширенный вывод сообщений в консоль")]
        public bool mageDebug { get { return _mageDebug; } set { _mageDebug = value;  } }

        [SerializeField, InspectorOrder(22),InspectorHidePrimary]
        bool _IAPDebug = false;
        [InspectorOrder(22.1), ShowInInspector, InspectorTooltip("MAGE_IAP_DEBUG - тестовый режим для проверки IAP"), InspectorName("IAP Debug")]
        public bool IAPDebug { get { return _IAPDebug; } set { _IAPDebug = value;  } }


        [SerializeField, InspectorOrder(22),InspectorHidePrimary]
        bool _DLCDebug = false;
        [InspectorOrder(22.1), ShowInInspector, InspectorTooltip("MAGE_DLC_DEBUG - тестовый режим для проверки DLC"), InspectorName("DLC Debug")]
        public bool DLCDebug { get { return _DLCDebug; } set { _DLCDebug = value; } }

        [SerializeField, InspectorOrder(23),InspectorHidePrimary]
        bool _pushDebug = false;
        [InspectorOrder(23.1), ShowInInspector, InspectorTooltip("MAGE_PUSH_DEBUG - тестовый режим для проверки push notification")]
        public bool pushDebug { get { return _pushDebug; } set { _pushDebug = value; } }
        #endregion

        /// <summary>
        /// MemberwiseClone copies field values. The fields declared in this class are enums and
        /// bools, so the copy shares none of them with its source.
        /// </summary>
        public PrjPlatformSettings ShallowCopy()
        {
            return (PrjPlatformSettings)MemberwiseClone();
        }

    }


    private const string assetName = "PrjSettings";
    private const string subPath = "Settings/";
    private static PrjSettings _instance;

    [UnityEngine.HeaderAttribute("Параметры настройки проетка")]
    [InspectorOrder(2)]
    public PrjSettingsContainer settings;

    public static PrjSettings instance
    {
        get
        {
            try
            {
                // A null result from CreateFromResources leaves _instance null, so the load is
                // tried again on the next access.
                if (_instance == null)
                    _instance = MgUnityHelper.CreateFromResources<PrjSettings>(subPath, assetName, ".asset");
            }
            catch
            {
                // Any exception during loading yields a fresh in-memory instance, which is then
                // cached like a loaded asset.
                _instance = ScriptableObject.CreateInstance<PrjSettings>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Appends the active platform name and its app store, joined by underscores. Example: "Logo"
    /// on Android with appStore Default gives "Logo_Android_Default". This also creates the
    /// platform entry if it didn't exist yet.
    /// </summary>
    public static String GetAssetNameToActivePlatform(String assetName)
    {
        var settings = instance.settings;
        return assetName + "_" + settings.activeRuntimePlatformStr + "_" + settings.activePlatformSettings.appStore;
    }
}
