/*
 * Gives the title's UIPlaySound, and the one on its first child, the clip whose languageName
 * matches the stored language. It re-checks every frame so that a language change swaps the clip,
 * and it plays the title sound each time the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HudTitle : MonoBehaviour {

	[System.Serializable]
	public class SoundTitleLoc{
		public AudioClip TitleClip;
		public string languageName = string.Empty;
	}

	public List<SoundTitleLoc> SoundTitleList = new List<SoundTitleLoc>();
	UIPlaySound Title_Sound_Sc, SubTitle_Sound_Sc;
  
	void Awake(){
		Title_Sound_Sc = GetComponent("UIPlaySound") as UIPlaySound;
		SubTitle_Sound_Sc = transform.GetChild(0).GetComponent("UIPlaySound") as UIPlaySound;
		Title_Sound_Sc.audioClip = SoundTitleList[getSoundLanguageIndex ()].TitleClip;
		SubTitle_Sound_Sc.audioClip = SoundTitleList[getSoundLanguageIndex ()].TitleClip;
	}
	void OnEnable(){
		// Running Update first makes the clip match the current language before it plays.
		Update ();
		Title_Sound_Sc.Play ();
	}
	int getSoundLanguageIndex(){
		for(int i = 0; i < SoundTitleList.Count; ++i){
			if(SoundTitleList[i].languageName == PlayerPrefs.GetString("Language")){
				return i;
			}
		}
		// -1 means that no entry's languageName equals the stored language.
		return -1;
	}
	
	void Update(){
		if(Title_Sound_Sc.audioClip != SoundTitleList[getSoundLanguageIndex ()].TitleClip){
			Title_Sound_Sc.audioClip = SoundTitleList[getSoundLanguageIndex ()].TitleClip;
			SubTitle_Sound_Sc.audioClip = SoundTitleList[getSoundLanguageIndex ()].TitleClip;
		}
	}
}
