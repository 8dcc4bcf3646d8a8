/*
 * Each time the panel is enabled, it shows btnHome only when menuBG is inactive.
 */
using UnityEngine;

public class OptionPanel : MonoBehaviour {

    public GameObject btnHome;
    public GameObject menuBG;

    void OnEnable()
    {
        if (menuBG.activeSelf)
        {
            btnHome.SetActive(false);
        }
        else
        {
            btnHome.SetActive(true);
        }
    }
}
