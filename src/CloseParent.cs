/*
 * Hides the assigned panel whenever this object receives an OnClick message.
 */
using UnityEngine;

public class CloseParent : MonoBehaviour
{
    public GameObject Panel_ParentControl;

    void OnClick()
    {
        Panel_ParentControl.SetActive(false);
    }

}
