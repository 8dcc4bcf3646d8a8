/*
 * On click, shows the language panel that ChangeLangue hides again.
 */
using UnityEngine;

public class BtnShowLangues : MonoBehaviour {

    public GameObject Panel_Langues;
    void OnClick()
    {
        Panel_Langues.SetActive(true);
    }
}
