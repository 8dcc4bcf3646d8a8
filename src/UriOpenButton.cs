/*
 * Opens the URL mapped to the running platform, falling back to defaultUri.
 */
using UnityEngine;
using FullInspector;
using System.Collections.Generic;
using System;

/// <summary>
/// Кнопка открывает URI в дефолтном браузере с учётом платформы.
/// </summary>
[DisallowMultipleComponent]
public class UriOpenButton : BaseOpenUrlButton 
{
	[InspectorCategory("Action")]
	[InspectorOrder(1)]
	[InspectorMargin(12)]
	public string defaultUri;

	[SerializeField]
	[InspectorHidePrimary]
	private Dictionary<RuntimePlatform, string> _uri;

	[InspectorCategory("Action")]
	[InspectorOrder(2)]
	[ShowInInspector]
	public Dictionary<RuntimePlatform, string> uri
	{
		get
		{
			if (_uri == null)
			{
				_uri = new Dictionary<RuntimePlatform, string>();
			}


			// An empty map is replaced by iPhone and Android entries holding the current
			// defaultUri, so the inspector shows those two keys when nothing is set.
			if (_uri.Count < 1)
			{
                _uri = new Dictionary<RuntimePlatform, string>
                {
                    {RuntimePlatform.IPhonePlayer, defaultUri},
                    {RuntimePlatform.Android, defaultUri}
                };
            }

			return _uri;
		}

		private set {_uri = value;}
	}

	public override string GetUri()
	{
		// Goes through the uri getter, so the defaults are filled in first; defaultUri is the
		// fallback passed to SafeGet.
		return uri.SafeGet(Application.platform, defaultUri);
	}
}
