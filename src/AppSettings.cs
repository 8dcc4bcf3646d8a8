using System;
using UnityEngine;

using System.Text.RegularExpressions;
using System.Collections.Generic;
using FullInspector;
using Mage.Effects;

public class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer>
{
    #region Data: PushNotificationService
	/// <summary>
	/// Push Notification Service settings.
	/// </summary>
	[Serializable]
	public class PNSSettings : BaseObject
	{
		public bool enabled;

		[InspectorShowIf("enabled")]
		public string appId;

		[InspectorShowIf("enabled")]
		public string googleProjectNumber;
	}
	#endregion
	
	#region Data: AppsDev/AppLinks
	/// <summary>
	/// App link settings.
	/// </summary>
	[Serializable]
	public class AppLinkSettings : BaseObject
	{
		public string appId;
	}
	/// <summary>
	/// App Domain settings.
	/// </summary>
	[Serializable]
	public class AppDomainSettings : BaseObject
	{
		[SerializeField] 
		[InspectorHidePrimary] 
		[InspectorKeyWidth(0.1f)]
		private Dictionary<MageAppType, AppLinkSettings> _appLinks;

		[ShowInInspector]
		[InspectorMargin(20)] 
		[InspectorKeyWidth(0.1f)]
		[InspectorHeader("Список AppLinks для AppDomain")]
		public Dictionary<MageAppType, AppLinkSettings> appLinks
		{
			get
			{
				if (_appLinks == null)
				{
					_appLinks = new Dictionary<MageAppType, AppLinkSettings>()
					{
						{MageAppType.Freemium, new AppLinkSettings()},
						{MageAppType.Full, new AppLinkSettings()},
						{MageAppType.Lite, new AppLinkSettings()}
					};
				}
				return _appLinks;
			}
			set 
			{
				if (value == null)
				{
					if (_appLinks == null)
					{
						_appLinks = new Dictionary<MageAppType, AppLinkSettings>()
						{
							{MageAppType.Freemium, new AppLinkSettings()},
							{MageAppType.Full, new AppLinkSettings()},
							{MageAppType.Lite, new AppLinkSettings()}
						};
					}
					return;
				}
				_appLinks = value;
			}
		}
	}

	/// <summary>
	/// AppLink AppDomain settings.
	/// </summary>
	[ShowInInspector] 
	[InspectorMargin(20)] 
	[InspectorHeader("AppLinks для AppDomain активной платформы исполнения")] 
	[InspectorCategory("ACS")] 
	[InspectorOrder(20.1)] 
	[InspectorKeyWidth(0.1f)]
	public Dictionary<string, AppDomainSettings> appDomain
	{
		get
		{
			if (_appDomains == null)
			{
				_appDomains = new Dictionary<string, AppDomainSettings>();
			}
			return _appDomains;
		}
		set 
		{
			if (value == null)
			{
				if (_appDomains == null)
				{
					_appDomains = new Dictionary<string, AppDomainSettings>();
				}
				return;
			}
			_appDomains = value;
		}
	}
	#endregion

	#region Data: Application
	/// <summary>
	/// Application Information: play market: Android.
	/// </summary>
	[Serializable]
	public class AppInformation : BaseObject
	{
		#region Internal
		const string defaultPrefixBundleId = "com.bridetia";
		const string defaultCompanyName = "BrideTia Ltd.";
		const string defaultProductName = "dummy";
		
		[SerializeField]
		[InspectorOrder(1.1)]
		[InspectorHidePrimary] 
		private Dictionary<MageAppType, string> _productNames;
		
		[InspectorOrder(1.1)]
		[ShowInInspector]
		public string companyName 
		{
			get { return defaultCompanyName; }
		}

		[InspectorOrder(1.11)]
		[ShowInInspector]
		public string productName 
		{
			get 
			{ 
				if (_productNames == null)
				{
					_productNames = new Dictionary<MageAppType, string>();
				}
				return _productNames.SafeGet<MageAppType, string>(_activeAppType, defaultProductName); 
			}
			set
			{
				if (_productNames == null)
				{
					_productNames = new Dictionary<MageAppType, string>();
				}
				_productNames.SafeSet<MageAppType, string>(_activeAppType, value); 
			}
		}
		
		[SerializeField] 
		[InspectorOrder(1.3)]
		[InspectorHidePrimary] 
		private Dictionary<MageAppType, string> _bundleVersions;

		[SerializeField]
		[InspectorOrder(1.2)]
		[InspectorHidePrimary]
		private MageAppType _activeAppType = MageAppType.Full;
			
		private string GetAppConfigUriPath(AppConfigAssetsGroup assetsGroup, bool commonConfig=false, string subPath = null)
		{
			string appConfigPath = string.Empty;

			return appConfigPath;
		}

		private enum AppConfigAssetsGroup
		{
			None = 0,
			Icons = 1,
			SplashImage = 2,
			Manifest = 3
		}
		
		/// <summary>
		/// Gets or sets the type of the active app.
		/// </summary>
		/// <value>The type of the active app.</value>
		[ShowInInspector]
		[InspectorOrder(1.21)]
		[InspectorMargin(12)]
		public MageAppType activeAppType
		{
			get
			{
				return _activeAppType;
			}
			set
			{
				_activeAppType = value;
			}
		}
		
		[Obsolete("use property activeAppType")]
		[InspectorHidePrimary] 
		public MageAppType ActiveAppType
		{
			get
			{
				return _activeAppType;
			}
		}
		
		public string activeAppTypeStr
		{
			get { return Enum.GetName(typeof(MageAppType), _activeAppType); }
		}
		
		[Obsolete("use property activeAppTypeStr")]
		public string ActiveAppTypeStr
		{
			get { return Enum.GetName(typeof(MageAppType), _activeAppType); }
		}
		
		private Version GetVersion(string ver)
		{
			Version version = new Version(1, 0, 0, 1);
			if (Regex.IsMatch(ver, AppSettings.bundleVersionPattern))
			{
				Match match = Regex.Match(ver, AppSettings.bundleVersionPattern);
				try
				{
					Version buildVersion = new Version(match.Groups[0].Value);
					int major = buildVersion.Major >= 0 ? buildVersion.Major : 1;
					int minor = buildVersion.Minor >= 0 ? buildVersion.Minor : 0;
					int build = buildVersion.Build >= 0 ? buildVersion.Build : 0;
					int revision = buildVersion.Revision >= 0 ? buildVersion.Revision : 0;
					version = new Version(major, minor, build, revision);
				}
				catch{
				}
			}
			return version;
		}
		
		private int GetBundleCode(Version version)
		{
			return 1000*(1000*version.Major + 100*version.Minor + version.Build) + version.Revision;
		}

		[InspectorOrder(1.31)]
		[ShowInInspector]
		public string bundleVersion
		{
			get
			{
				if (_bundleVersions == null)
				{
					_bundleVersions = new Dictionary<MageAppType, string>();
				}
				return _bundleVersions.SafeGet<MageAppType, string>(_activeAppType, "1.0.0.0");
			}
			private set
			{
				if (_bundleVersions == null)
				{
					_bundleVersions = new Dictionary<MageAppType, string>();
				}
				_bundleVersions.SafeSet<MageAppType, string>(_activeAppType, value);
				
				string programVersion = value;
				Version version = GetVersion(programVersion);
			}
		}
		
		public void UpdateBuildVersion(string newVersion, bool updatePlayerSetings = true)
		{
			bundleVersion = newVersion;
		}
		#endregion
		
		/// <summary>
		/// Application product category.
		/// </summary>
		[SerializeField]
		[InspectorOrder(2.1)]
		[InspectorHidePrimary] 
		private MageAppCategory _productCategory;

		/// <summary>
		/// Gets or sets the product category.
		/// </summary>
		/// <value>The product category.</value>
		[ShowInInspector]
		[InspectorOrder(2.11)]
		[InspectorMargin(12)]
		[InspectorDivider]
		public MageAppCategory productCategory
		{
			get
			{
				return _productCategory;
			}
			private set
			{
				_productCategory = value;
			}
		}

        /// <summary>
        /// Gets or sets the settings AppID of application.
        /// </summary>
        /// <value>The settings AppID of application.</value>
        [ShowInInspector]
        [InspectorOrder(3.11)]
        [InspectorMargin(12)]
        [InspectorIndent]
        [InspectorDivider]
        [InspectorHeader("Application ID:")]
        [InspectorTooltip("App ID приложения используется при поиске в AppStore, etc.")]
        public string appId
        {
            get
            {
                return bundleIdentifier;
            }
            private set
            {
            }
        }

        public string appUrlScheme
        {
            get
            {
                return appId;
            }
        }

		[ShowInInspector]
		[InspectorOrder(3.2)]
		[InspectorMargin(12)]
		[InspectorIndent]
		[InspectorComment(CommentType.Warning, "App ID полной версии приложения!")]
		[InspectorTooltip("Используется в Lite версии: GetFullVersion, etc.!")]
		public string fullVersionAppId
		{
			get { 
				return (activeAppType == MageAppType.Freemium) 
					? GetBundleIdentifier(MageAppType.Freemium)
					: GetBundleIdentifier(MageAppType.Full);
			}
			private set {
			}
		}

		[ShowInInspector]
		[InspectorOrder(3.21)]
		[InspectorMargin(12)]
		[InspectorIndent] 
		[InspectorComment(CommentType.Warning, "App ID лайт версии приложения!")]
		public string liteVersionAppId
		{
			get { 
				return (activeAppType == MageAppType.Freemium) 
					? GetBundleIdentifier(MageAppType.Freemium) 
						: GetBundleIdentifier(MageAppType.Lite);
			}
			private set {
			}
		}

		public string GetFullVersionUri()
		{
			string appsDevUri = "market://details?id=" + GetBundleIdentifier(MageAppType.Full);
			return appsDevUri;
		}   

		public string GetUriInStore(string appId = null)
		{
			if (string.IsNullOrEmpty(appId))
			{
				appId = this.appId;
			}
			string uriInStore = "http://kids.melrovik.net/";
			return uriInStore;
		}
			
		[NotSerialized]
		public string fullVersionAppUrlScheme
		{
			get 
			{
				if (string.IsNullOrEmpty(_fullVersionAppUrlScheme))
				{
					_fullVersionAppUrlScheme = fullVersionAppId;
				}
				return _fullVersionAppUrlScheme;
			}
		}
		
		[NonSerialized]
		private string _fullVersionAppUrlScheme = string.Empty;

		public string GetFullVersionAppUrl()
		{
			return fullVersionAppUrlScheme;
		}

		public string GetAppsDevUri()
		{
			string appsDevUri = string.Empty;
#if (STORE_GooglePlay || UNITY_ANDROID)
			appsDevUri = "http://kids.melrovik.net/";
#elif STORE_XiaoMi
			appsDevUri = "http://kids.melrovik.net/";
#elif STORE_MAG
			appsDevUri = "http://kids.melrovik.net/";
#else
			appsDevUri = "http://kids.melrovik.net/";
#endif
			return appsDevUri;
		} 

		[ShowInInspector]
		[InspectorOrder(3.31)]
		[InspectorMargin(8)]
		[InspectorDivider]
		public string shortBundleId
		{
			get
			{
				if (_shortBundleIds == null)
				{
					_shortBundleIds = new Dictionary<MageAppType, string>();
				}
				return _shortBundleIds.SafeGet<MageAppType, string>(_activeAppType, defaultProductName);
			}
			private set
			{
				if (_shortBundleIds == null)
				{
					_shortBundleIds = new Dictionary<MageAppType, string>();
				}
				_shortBundleIds.SafeSet<MageAppType, string>(_activeAppType, value);
			}
		}

		public string fullVersionShortBundleId
		{
			get
			{
				if (_shortBundleIds == null)
				{
					_shortBundleIds = new Dictionary<MageAppType, string>();
				}
				if (_activeAppType == MageAppType.Freemium)
				{
					return _shortBundleIds.SafeGet<MageAppType, string>(_activeAppType, defaultProductName);
				}
				else
				{
					return _shortBundleIds.SafeGet<MageAppType, string>(MageAppType.Full, defaultProductName);
				}
			}
		}

		public string liteVersionShortBundleId
		{
			get
			{
				if (_shortBundleIds == null)
				{
					_shortBundleIds = new Dictionary<MageAppType, string>();
				}
				return _shortBundleIds.SafeGet<MageAppType, string>(MageAppType.Lite, defaultProductName);
			}
		}

		public bool IsCurrentAppProduct(string shortBundleId)
		{
			if (_shortBundleIds == null)
			{
				_shortBundleIds = new Dictionary<MageAppType, string>();
			}
			string strShortBundleId = _shortBundleIds.SafeGet<MageAppType, string>(MageAppType.Lite, defaultProductName);
			if (strShortBundleId == shortBundleId)
			{
				return true;
			}
			strShortBundleId =  _shortBundleIds.SafeGet<MageAppType, string>(MageAppType.Full, defaultProductName);
			if (strShortBundleId == shortBundleId)
			{
				return true;
			}
			strShortBundleId =  _shortBundleIds.SafeGet<MageAppType, string>(MageAppType.Freemium, defaultProductName);
			if (strShortBundleId == shortBundleId)
			{
				return true;
			}
			return false;
		}

		[SerializeField]
		[InspectorOrder(3.35)]
		[InspectorHidePrimary] 
		private string _prefixBundleId = defaultPrefixBundleId;
		
		[ShowInInspector]
		[InspectorOrder(3.36)]
		public string prefixBundleId
		{
			get { return _prefixBundleId; }
			private set { _prefixBundleId = value;}
		}
		
		public string GetLowerInvariantPrefixBundleId()
		{
			return _prefixBundleId.ToLowerInvariant();
		}
		
		[NotSerialized]
		[InspectorOrder(3.4)]
		[InspectorMargin(12)]
		[ShowInInspector]
		[InspectorIndent]
		[InspectorDivider]
		[InspectorHeader("Application Bundle Identifier:")]
		[InspectorTooltip("!C BundleIdentifier = prefixBundleId + shortBundleId")]
		public string bundleIdentifier
		{
			get
			{
				string appId = shortBundleId;
				if (string.IsNullOrEmpty(appId))
				{
					appId = prefixBundleId + ".*";
				}
				else
				{
					appId = prefixBundleId + "." + appId;
				}
				return appId;
			}
		}

		public string GetBundleIdentifier(MageAppType appType)
		{
			if (_shortBundleIds == null)
			{
				return _prefixBundleId + ".*";
			}
			string id = _shortBundleIds.SafeGet<MageAppType, string>(appType, string.Empty);
			if (string.IsNullOrEmpty(id))
			{
				return _prefixBundleId + ".*";
			}
			return _prefixBundleId + "." + id;
		}

		[SerializeField] 
		[InspectorOrder(3.1)]
		[InspectorHidePrimary] 
		private Dictionary<MageAppType, string> _appIds;
		
		[SerializeField] 
		[InspectorOrder(3.3)]
		[InspectorHidePrimary] 
		private Dictionary<MageAppType, string> _shortBundleIds;
		
		[NotSerialized]
		public bool isAndroid
		{
			get 
			{
				return true;
			}
		}
		
		[NotSerialized]
		public bool isAndroidOBB
		{
			get 
			{
				return false;
			}
		}

		[ShowInInspector]
		[InspectorOrder(7)]
		[InspectorShowIf("isAndroid")] 
		[InspectorHeader("Android settings")]
		[InspectorMargin(12)]
		[InspectorDivider] 
		[InspectorComment(CommentType.Info, "Магазин распространения:")] 
		public MageAppAndroidStore androidStore;
		
		
		[SerializeField] 
		[InspectorHidePrimary] 
		private Dictionary<MageAppType, bool> _splitBinary;

		[ShowInInspector]
		[InspectorOrder(7.2)]
		[InspectorShowIf("isAndroid")] 
		[InspectorHeader("APK Expansion")]
		[InspectorMargin(10)]
		public bool splitBinary
		{
			get 
			{
				if (_splitBinary == null)
				{
					_splitBinary = new Dictionary<MageAppType, bool>()
					{
						{MageAppType.Full, false},
						{MageAppType.Lite, false},
						{MageAppType.Freemium, false}
					};
				}
				bool isSplit = _splitBinary.SafeGet<MageAppType, bool>(_activeAppType, false);
				return isSplit;
			}
			private set 
			{
				if (_splitBinary == null)
				{
					_splitBinary = new Dictionary<MageAppType, bool>()
					{
						{MageAppType.Full, false},
						{MageAppType.Lite, false},
						{MageAppType.Freemium, false}
					};
				}
				_splitBinary.SafeSet<MageAppType, bool>(_activeAppType, value);
			}
		}
		
		[SerializeField] 
		[InspectorHidePrimary] 
		private Dictionary<MageAppType, bool> _usePatchOBB;
		
		[ShowInInspector]
		[InspectorOrder(7.21)]
		[InspectorShowIf("isAndroidOBB")] 
		public bool usePatchOBB
		{
			get 
			{
				if (_usePatchOBB == null)
				{
					_usePatchOBB = new Dictionary<MageAppType, bool>()
					{
						{MageAppType.Full, false},
						{MageAppType.Lite, false},
						{MageAppType.Freemium, false}
					};
				}
				bool isUsePatch = _usePatchOBB.SafeGet<MageAppType, bool>(_activeAppType, false);
				return (isUsePatch && splitBinary);
			}
			private set 
			{
				if (_usePatchOBB == null)
				{
					_usePatchOBB = new Dictionary<MageAppType, bool>()
					{
						{MageAppType.Full, false},
						{MageAppType.Lite, false},
						{MageAppType.Freemium, false}
					};
				}
				bool usePatch = value;
				_usePatchOBB.SafeSet<MageAppType, bool>(_activeAppType, usePatch);
			}
		}
	}
	#endregion

	#region Data: DLC settings
	/// <summary>
	/// DLC settings.
	/// </summary>
	[Serializable]
	public class DLCSettings : BaseObject
	{
		const string defaultSuffixContentUri = "http://content.example/app";
		
		[InspectorOrder(2)]
		[ShowInInspector]
		public string suffixContentUri
		{
			get 
			{
				return defaultSuffixContentUri;
			}
		}
	}
	#endregion

	#region Data: Cross Promotion
	/// <summary>
	/// CP settings.
	/// </summary>
	[Serializable]
	public class CPSettings : BaseObject
	{
		[InspectorOrder(0.1d)]
		[InspectorComment(CommentType.Warning, "Отключить кросс промоушен")]
		public bool disable;

		[InspectorOrder(1d)]
		[InspectorComment(CommentType.Warning, "TestMode: тестовый режим.")]
		public bool testMode;
		
		[InspectorOrder(2d)]
		[InspectorComment(CommentType.None, "!D TestMode: Сброс сохраненных настроек.")]
		[InspectorTooltip("Применяется при testMode == true. Если true то сбрасывает сохраненные настройки!")]
		[InspectorShowIf("testMode")]
		public bool resetActiveUpdate = true;
		
		[InspectorOrder(4d)]
		[InspectorComment(CommentType.None, "Индекс сцены с которой отключается фоновая загрузка контента.")]
		[InspectorTooltip("Индекс сцены с которой отключается фоновая загрузка контента. Если -1, то работает всегда.")]
		public int denyRunUpdateFromLevel = -1;
		
		[InspectorOrder(5d)]
		public MageAppUIViewMode UIViewMode = MageAppUIViewMode.CrossPromotionView;
		
		[InspectorOrder(5.2d)]
		[InspectorComment(CommentType.Warning, "alwaysLandscape: в проекте только префаб для landscape UIView")]
		public bool alwaysLandscape;
		
		[InspectorOrder(5.51)]
		[ShowInInspector]
		public Dictionary<MageAppUILang, string> UriPrefabs
		{
			get
			{ 
				if (_uriPrefabs == null || _uriPrefabs.Count < 1)
				{
					_uriPrefabs = new Dictionary<MageAppUILang, string>()
					{//Cross-Promotion Lite
						{MageAppUILang.en, "UI/CPUIViewControl"},
						{MageAppUILang.ru, "UI/CPUIViewControl"},
						{MageAppUILang.cn, "UI/CPUIViewControl"}
					};	
				}
				return _uriPrefabs;
			}
			set
			{
				_uriPrefabs = value;
			}
		}
		[SerializeField] 
		[InspectorOrder(5.5)]
		[InspectorHidePrimary] 
		private Dictionary<MageAppUILang, string> _uriPrefabs;
		
		[InspectorOrder(6d)]
		[InspectorComment(CommentType.None, "Пауза перед завершением задачи загрузки изображений. (>=0.25 sec)")]
		public float waitBeforeCompleteImagesLoading = 0.25f;
		
	}
	#endregion

	#region Data: IAP settings
	/// <summary>
	/// IAP settings: Freemium version only.
	/// </summary>
	[Serializable]
	public class IAPSettings : BaseObject
	{
		[InspectorOrder(1d)]
		public bool enabled;
		
		[InspectorOrder(2d)]
		[InspectorShowIf("enabled")]
		[InspectorName("UIView Mode")]
		public MageAppUIViewMode UIViewMode = MageAppUIViewMode.InAppView;
		
		[InspectorOrder(2.1)]
		[InspectorName("Broadcast PlayMaker Events")]
		public bool broadcastPMEvents = true;
		
		[InspectorOrder(2d)]
		[InspectorShowIf("isGetFullVersion")]
		public MageAppUIViewMode GetFullVersionViewMode = MageAppUIViewMode.BuyFullVersionView;

		//for UIView InApp/GetFullVersion control
		[InspectorOrder(3.1)]
		[ShowInInspector]
		[InspectorShowIf("enabled")]
		public Dictionary<MageAppUILang, string> UriPrefabs
		{
			get 
			{
				if (_uriPrefabs == null || _uriPrefabs.Count < 1)
				{
					_uriPrefabs = new Dictionary<MageAppUILang, string>()
					{//Buy Freemium
						{MageAppUILang.en, "UI/InAppUIViewControl"},
						{MageAppUILang.ru, "UI/InAppUIViewControl"},
						{MageAppUILang.cn, "UI/InAppUIViewControl"}
					};	
				}
				return _uriPrefabs;
			}
			set
			{
				_uriPrefabs = value;
			}
		}
		
		[InspectorOrder(3.1)]
		[ShowInInspector]
		[InspectorShowIf("isGetFullVersion")]
		public Dictionary<MageAppUILang, string> GetFullVersionUriPrefabs
		{
			get 
			{ 
				if (_uriGfVPrefabs == null || _uriGfVPrefabs.Count < 1)
				{
					_uriGfVPrefabs = new Dictionary<MageAppUILang, string>()
					{//Buy FullVersion
						{MageAppUILang.en, "UI/GetFullVersionViewControl"},
						{MageAppUILang.ru, "UI/GetFullVersionViewControl"},
						{MageAppUILang.cn, "UI/GetFullVersionViewControl"}
					};	
				}
				return _uriGfVPrefabs;
			}
			set
			{
				_uriGfVPrefabs = value;
			}
		}

		[SerializeField] 
		[InspectorOrder(3d)]
		[InspectorHidePrimary] 
		private Dictionary<MageAppUILang, string> _uriPrefabs;
		
		[SerializeField] 
		[InspectorOrder(3d)]
		[InspectorHidePrimary] 
		private Dictionary<MageAppUILang, string> _uriGfVPrefabs;

		
		private bool isGetFullVersion
		{
			get 
			{
				return !enabled;
			}
		}
		
		[InspectorOrder(4.1)]
		[InspectorRange(0.2f, 2f)]
		[InspectorTooltip("Задержка перед закрытием UIView InApp/GetFullVersion для создания эффектов")]
		public float timeWaitBeforeClose = 0.2f;
		
		[InspectorOrder(6d)]
		[InspectorHeader("Отслеживать наличие полной врсии на устройстве")]
		[InspectorMargin(12)]
		public bool trackFullVersion = true;
	}
	#endregion

	#region Data: Scenes

	/// <summary>
	/// Scene settings.
	/// </summary>
	[Serializable]
	public class SceneSettings : BaseObject
	{
		[ShowInInspector] public int LogoIndex 
		{
			get { return 0; }
		}
		
		[ShowInInspector] public int MainIndex
		{
			get { return 1; }
		}

		[ShowInInspector] public int ContentIndex
		{
			get { return 2; }
		}
		
		[InspectorComment(CommentType.None, "Splash scene (custom Logotype)")]
		[InspectorMargin(6)]
		public int SplahIndex { get; private set; }
		
		[InspectorComment(CommentType.None, "Очистка ресурсов")]
		[InspectorMargin(6)]
		[InspectorTooltip("Сцена для очистки ресурсов")]
		public int CleanerIndex { get; private set; }
	}
	#endregion
	
	#region Data: UISettings
	/// <summary>
	/// User interface Settings.
	/// </summary>
	[Serializable]
	public class UISettings : BaseObject
	{
		const int LangCount = 12;
		//URL's на сайт создателя приложения
		const string defaultUrlHome = "http://kids.melrovik.net";
		const string defaultUrlSupport = "http://kids.melrovik.net";

		/// <summary>
		/// Если все языки интерфейса поддерживаются то isMultiLang = true.
		/// Определяется наличием подходящих Text Asset.
		/// </summary>
		[ShowInInspector] 
		[InspectorComment(CommentType.None, "!R")]
		public bool isMultiLang
		{
			get 
			{ 
				return _isMultiLang; 
			}
			private set
			{
				_isMultiLang = value;
			}
		}

		[SerializeField] 
		[InspectorHidePrimary] 
		private Dictionary<MageAppUILang, bool> _supportedLang;
		
		[SerializeField] 
		[InspectorHidePrimary] 
		private bool _isMultiLang = true;
		
		[ShowInInspector]
		[InspectorComment(CommentType.None, "!R")]
		public MageAppUILang defaultLang
		{
			get { return _defaultLang; }
			private set 
			{ 
				if (value == MageAppUILang.en
				    || value == MageAppUILang.ru
				    || value == MageAppUILang.cn)
				{
					_defaultLang = value;
				}
				else
				{
					Debug.LogError(MgUnityExtension.AddTime("AppSettings:DefaultLang: '") + value + "' no suppoerted value!");
				}
			}
		}
		
		[Obsolete("AppSettings - use property defaultLang")]
		public MageAppUILang DefaultLang
		{
			get { return _defaultLang; }
		}
		
		[SerializeField] 
		[InspectorHidePrimary] 
		private MageAppUILang _defaultLang = MageAppUILang.en;

		public string defaultLangStr
		{
			get
			{
				if (string.IsNullOrEmpty(_defaultLangStr))
				{
					_defaultLangStr =Enum.GetName(typeof(MageAppUILang), defaultLang);
				}
				return _defaultLangStr;
			}
		}
		
		[Obsolete("AppSettings - use property defaultLangStr")]
		public string DefaultLangStr
		{
			get { return defaultLangStr; }
		}
		
		private String _defaultLangStr = string.Empty;

		[ShowInInspector]
		[InspectorShowIf("_isMultiLang")]
		public Dictionary<MageAppUILang, bool> supportedLang
		{
			get
			{
				if (_supportedLang == null || _supportedLang.Count < LangCount)
				{
					if (_supportedLang != null)
					{
						_supportedLang.Clear();
					}	
					_supportedLang = new Dictionary<MageAppUILang, bool>()
					{
						{MageAppUILang.none, false},
						{MageAppUILang.en, true},
						{MageAppUILang.ru, true},
						{MageAppUILang.jp, false},
						{MageAppUILang.fr, false},
						{MageAppUILang.sp, false},
						{MageAppUILang.it, false},
						{MageAppUILang.pt, false},
						{MageAppUILang.de, false},
						{MageAppUILang.cn, false},
						{MageAppUILang.kr, false},
						{MageAppUILang.tr, false}
					};
				}
				return _supportedLang;
			}
			set
			{
				if (value != null && value.Count == LangCount)
				{
					_supportedLang = value;
				}
			}
		}

		[Obsolete("AppSettings - use property supportedLang")]
		public Dictionary<MageAppUILang, bool> SupportedLang
		{
			get { return supportedLang; }
		}

		[ShowInInspector]
		[InspectorMargin(12)]
		[InspectorComment(CommentType.None, "Сайт: домашняя страница")]
		public string UrlHome
		{
			get 
			{ 
				return defaultUrlHome;
			}
		}
		
		[ShowInInspector]
		[InspectorComment(CommentType.None, "Сайт: страница поддержки")]
		public string UrlSupport
		{
			get 
			{ 
				return defaultUrlSupport;
			}
		}

		[ShowInInspector]
		[InspectorComment(CommentType.None, "Путь к текстовым assets в Resources")]
		public string UriTexts
		{
			get 
			{ 
				return "UI/Texts/";
			}
		}

		[ShowInInspector]
		[InspectorComment(CommentType.None, "Путь к текстурам в Resources")]
		public string UriTextures
		{
			get 
			{ 
				return "UI/Textures/";
			}
		}

		[ShowInInspector]
		[InspectorComment(CommentType.None, "Путь к звуковым эффектам в Resources")]
		public string UriSounds
		{
			get 
			{ 
				return "UI/Sounds/";
			}
		}
		
		[NonSerialized]
		string _clickName = "SingleClick";
		
		[ShowInInspector]
		[InspectorComment(CommentType.None, "Имя аудиофайла клика")]
		public string clickName
		{
			get
			{ 
				return _clickName;
			}
			private set
			{
				if (!string.IsNullOrEmpty(value))
				{
					_clickName = value;
				}
				else
				{
					_clickName = "SingleClick";
				}
			}
		}
		
		[ShowInInspector]
		public string UriClick
		{
			get 
			{ 
				return UriSounds + clickName;
			}
		}

		[InspectorComment(CommentType.None, "Screen SleepTimeout.NeverSleep = -1 or SleepTimeout.SystemSetting = -2")]
		public int sleepTimeout = (int) SleepTimeout.NeverSleep;
	}
	#endregion

    #region Data: UI Effect
	/// <summary>
	/// Effect settings.
	/// </summary>
	[Serializable]
	public class EffectSettings : BaseObject
	{
        [InspectorTooltip("Параметры по умолчанию для ScreenFading")]
        public FadingParams fading;

        [InspectorTooltip("Параметры по умолчанию для фона затемнения Parental Gate")]
        public BackScreenParams parentalGateBackScreen;
    }
    #endregion
    
    #region Data: AppSettings
    const string appConfigFolderPath = "Assets/AppConfig/";
	const string assetName = "AppSettings";
	const string subPath = "Settings/";
    const string bundleVersionPattern = @"^([\d\.]+)$";

	[SerializeField]
	[InspectorHidePrimary]
	[InspectorKeyWidth(0.1f)]
	private Dictionary<MageAppType, PNSSettings> _PNSList;

	/// <summary>
	/// Gets the list of PNS settings.
	/// </summary> 
	[InspectorCategory("ACS")]
	[InspectorOrder(20)]
	[ShowInInspector]
	[InspectorMargin(20)]
	[InspectorHeader("Push Notification Service (PNS)")]
	[InspectorKeyWidth(0.1f)]
	public Dictionary<MageAppType, PNSSettings> PNSList
	{
		get
		{
			if (_PNSList == null)
			{
				_PNSList = new Dictionary<MageAppType, PNSSettings>()
				{
					{MageAppType.Freemium, new PNSSettings()},
					{MageAppType.Full, new PNSSettings()},
					{MageAppType.Lite, new PNSSettings()}
				};
			}
			return _PNSList;
		}
		set 
		{
			if (value == null)
			{
				if (_PNSList == null)
				{
					_PNSList = new Dictionary<MageAppType, PNSSettings>()
					{
						{MageAppType.Freemium, new PNSSettings()},
						{MageAppType.Full, new PNSSettings()},
						{MageAppType.Lite, new PNSSettings()}
					};
				}
				return;
			}
			_PNSList = value;
		}
	}
    
	public PNSSettings PNS
	{
		get 
		{
			if (_PNSList == null)
			{
				_PNSList = new Dictionary<MageAppType, PNSSettings>()
				{
					{MageAppType.Freemium, new PNSSettings()},
					{MageAppType.Full, new PNSSettings()},
					{MageAppType.Lite, new PNSSettings()}
				};
			}
			MageAppType appType = appInfo.activeAppType;
			if (!_PNSList.ContainsKey(appType))
			{ 
				_PNSList.Add(appType, new PNSSettings());
			}
			return _PNSList[appType];
		}
	}

	[SerializeField] 
	[InspectorHidePrimary] 
	[InspectorKeyWidth(0.1f)]
	private Dictionary<string, AppSettings.AppDomainSettings> _appDomains;
	
	[ShowInInspector] 
	[InspectorOrder(1)]
	[InspectorMargin(16)]
	[InspectorHeader("Параметры Application")]
    [InspectorCategory("Main")]
	public AppInformation appInfo;
    
    [InspectorOrder(48)]
    [ShowInInspector]
    [InspectorHeader("Multi Touch")]
    [InspectorTooltip("для поддержки проектов без мультитач")]
    [InspectorMargin(12)]
    [InspectorDivider]
    [InspectorCategory("Main")]
    public bool usingInputMT
    {
        get
        {
            if (_prjActivePlatformSettings == null)
            {
                _prjActivePlatformSettings = PrjSettings.instance.settings.activePlatformSettings;
            }

            return _prjActivePlatformSettings.usingInputMT;
		}
    }

	[ShowInInspector]
	[InspectorOrder(49)]
    [InspectorCategory("Main")]
    [InspectorCategory("DLC")]
	[InspectorCategory("ACS")]
	[InspectorHeader("Active Runtime Platform")]
    [InspectorMargin(12)]
    [InspectorDivider]
    public RuntimePlatform activePlatform
	{
		get { return PrjSettings.instance.settings.activeRuntimePlatform; }
	}

	[ShowInInspector] 
	[InspectorCategory("DLC")]
	[InspectorOrder(10)]
	[InspectorMargin(20)]
	[InspectorHeader("Параметры загружаемого контента (DLC)")]
	public DLCSettings DLC;
	
	[ShowInInspector] 
	[InspectorCategory("DLC")]
	[InspectorOrder(10.1)]
	[InspectorMargin(20)]
	[InspectorHeader("Параметры конфигурации cross-promotion (CP)")]
	public CPSettings CP;
	
	[ShowInInspector] 
	[InspectorCategory("IAP")]
	[InspectorOrder(25)]
	[InspectorMargin(20)]
	[InspectorHeader("Параметры конфигурации InApp")]
	public IAPSettings IAP;
	
	[ShowInInspector]
	[InspectorCategory("Scene")]
	[InspectorOrder(50)]
    [InspectorMargin(20)]
    [InspectorHeader("Конфигурация сцен")]
    [InspectorTooltip("Параметры конфигурации сцен")]
	[InspectorDivider]
	public SceneSettings Scene;
	
	[ShowInInspector]
	[InspectorCategory("UI")]
	[InspectorOrder(30)]
	[InspectorMargin(20)]
	[InspectorHeader("Параметры UI: язык, Resources, UIView")]
    public UISettings UI;

    [ShowInInspector]
    [InspectorCategory("UI")]
    [InspectorOrder(30.1)]
    [InspectorMargin(20)]
    [InspectorHeader("Параметры Effects: fading")]
    public EffectSettings Effect;
	
	[ShowInInspector]
	[InspectorCategory("ACS")]
    [InspectorOrder(20.2)]
	[InspectorTooltip("При выходе из фона обновлять статус AppLinks")]
	public bool refreshAppLinksInResume = true;

    private static string assetNamePrefix
    {
        get { return PrjSettings.GetAssetNameToActivePlatform(string.Empty); }
    }

    public static string assetFullName
    {
        get 
        {
            return  PrjSettings.GetAssetNameToActivePlatform(assetName);
        }
    }
	#endregion
	
	#region Properties

    private static AppSettings _instance;

	[Obsolete("use AppSettings.instance")]
	public static AppSettings Instance
    {
		get 
		{
            return instance;
		}
	}

    public static AppSettings instance
    {
        get
        {
            try
            {
                if (_instance == null)
                {
                    _instance = MgUnityHelper.CreateFromResources<AppSettings>(subPath, AppSettings.assetFullName, ".asset");
                }
            }
            catch
            {
                _instance = CreateInstance<AppSettings>();
            }
            return _instance;
        }
    }

    private PrjSettings.PrjPlatformSettings _prjActivePlatformSettings; //for usingInputMT property
	#endregion
}
