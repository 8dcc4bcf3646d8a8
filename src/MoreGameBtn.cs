/*
 * On click, takes the more-apps URL from the HudInit on the main camera and opens it in the web
 * view at once through ParentalControl, without the swipe gate; ParentalControl's message handler
 * later decides whether a link from that page must pass the gate.
 */
using System;
using UnityEngine;

public class MoreGameBtn : MonoBehaviour
{
    public GameObject ParentalControlPanel;
    private UniWebView UniWebViewSc;
    private HudInit HudInitSc;
    private ParentalControl ParentalControlSc;
    private String moreAppUrl = String.Empty;

    void Awake()
    {
        HudInitSc = Camera.main.GetComponent<HudInit>();
        UniWebViewSc = HudInitSc.UniWebViewObj.GetComponent<UniWebView>();
        ParentalControlSc = ParentalControlPanel.GetComponent<ParentalControl>();
    }

    public void OnClick()
    {
        moreAppUrl = HudInitSc.getMoreAppsUrl();
        ParentalControlSc.openWithoutControlParental(moreAppUrl);
        ParentalControlSc.setActiveControleOnClick(true);
    }
}
