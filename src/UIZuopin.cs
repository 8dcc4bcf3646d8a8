/*
 * Swaps between the Local and Cloud child panels and their matching switch icons on each press;
 * isLocal records which panel was showing before the press.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIZuopin : MonoBehaviour
{
    public bool isLocal = true;

    public void BtnSwitchOnClick()
    {
        if (isLocal)
        {
            transform.Find("BtnSwitch/ImgLocal").gameObject.SetActive(false);
            transform.Find("BtnSwitch/ImgCloud").gameObject.SetActive(true);


            transform.Find("Local").gameObject.SetActive(false);
            transform.Find("Cloud").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("BtnSwitch/ImgLocal").gameObject.SetActive(true);
            transform.Find("BtnSwitch/ImgCloud").gameObject.SetActive(false);

            transform.Find("Local").gameObject.SetActive(true);
            transform.Find("Cloud").gameObject.SetActive(false);

        }
        // Flipping last means the branch above reads the old state: true hides Local and shows
        // Cloud.
        isLocal = !isLocal;
    }
}
