/*
 * Sets the localization language, stores it under the Language preference key, and closes the
 * panel.
 */
using UnityEngine;

public class ChangeLangue : MonoBehaviour {

    public GameObject Panel_Langues;
    public string langueName = string.Empty;
	void OnClick () {
        Localization.language = langueName;
        PlayerPrefs.SetString("Language",langueName);
        Panel_Langues.SetActive(false);
	}
}
