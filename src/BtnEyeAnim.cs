/*
 * Shows or hides a child marker depending on where it sits in world space, with the axis and
 * window chosen by the static DrawGameUI.freeDrawKind. OpenAndCloseAnim should run only after
 * Start, since Start sets eyeAnim to the third child.
 */
using UnityEngine;

public class BtnEyeAnim : MonoBehaviour 
{
    public Transform eyeAnim;

	// Use this for initialization
	void Start () 
    {
        eyeAnim = transform.GetChild(2);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (eyeAnim != null)
        {
        }
	}

    public void OpenAndCloseAnim() 
    {

        if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.Normal)
        {
            // Both bounds are strict, so in Normal mode y of 0 shows the marker while y of exactly
            // 8.5 hides it.
            if (eyeAnim.position.y > -6.4f && eyeAnim.position.y < 8.5f)
            {
                eyeAnim.gameObject.SetActive(true);
            }
            else 
            {
                eyeAnim.gameObject.SetActive(false);
            }
        }
        else if(DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.Pading)
        {
            if (eyeAnim.position.x > -15 && eyeAnim.position.x < 9)
            {
                eyeAnim.gameObject.SetActive(true);
            }
            else
            {
                eyeAnim.gameObject.SetActive(false);
            }
        }
    }
}
