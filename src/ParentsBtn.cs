/*
 * On click, takes the parents URL from the HudInit on the main camera and opens it behind
 * ParentalControl's swipe gate, with interception of web-view messages left off.
 */
using System;
using UnityEngine;

public class ParentsBtn : MonoBehaviour
{
    public GameObject Panel_ParentControl;
    private HudInit HudInitSc;
    private ParentalControl ParentalControlSc;
    private String parentUrl = String.Empty;
    private float maxSwipeTime = 0.5f;

    void Awake()
    {
        HudInitSc = Camera.main.GetComponent<HudInit>();
        ParentalControlSc = Panel_ParentControl.GetComponent<ParentalControl>();

    }

    void OnClick()
    {
        parentUrl = HudInitSc.getParentsUrl();
        ParentalControlSc.openWithControlParental(parentUrl);
        ParentalControlSc.setActiveControleOnClick(false);
    }

}
