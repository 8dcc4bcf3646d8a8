/*
 * Shows the one of three objects that matches the current UI language from AppState, and switches
 * when the language-change message arrives. Any other language hides all three.
 */
using UnityEngine;

public class Select_Lang_GObj : MonoBehaviour {

	public GameObject ruGO;
	public GameObject enGO;
	public GameObject chGO;

	void Awake () {

		OnChangeLangUI (GlobalSingletonBehaviour<AppState>.instance.CurrentLang);
		Messenger.AddListener<MageAppUILang> (AppState.EventTypes.langUI,OnChangeLangUI);
	
	}

	void OnChangeLangUI(MageAppUILang lang)
	{
		bool isRU = lang == MageAppUILang.ru;
		bool isEN = lang == MageAppUILang.en;
		bool isCN = lang == MageAppUILang.cn;
		ruGO.SetActive (false);
		enGO.SetActive (false);
		chGO.SetActive (false);

		if (isRU) ruGO.SetActive (true);
		if (isEN) enGO.SetActive (true);
		if (isCN) chGO.SetActive (true);
	}

	void OnDestroy()
	{
		// Unsubscribes on destroy so the language message stops reaching this object.
		if (Messenger.eventTable.ContainsKey (AppState.EventTypes.langUI))
			Messenger.RemoveListener<MageAppUILang> (AppState.EventTypes.langUI,OnChangeLangUI);
	}
}
