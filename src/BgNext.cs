/*
 * Treats a left click on bare background as a press of the next button, firing both its click
 * sound and its advance handler.
 */
using UnityEngine;

public class BgNext : MonoBehaviour {
	public GameObject NextBtn;
	UIPlaySound NextBtn_UIPlaySound_Sc;
	BtnNext NextBtn_Sc;
    RaycastHit2D[] vHit;
	public Camera HUDCam;
    RaycastHit[] vHit3d;

	void Start(){
		NextBtn_UIPlaySound_Sc = NextBtn.GetComponent<UIPlaySound>();
		NextBtn_Sc = NextBtn.GetComponent<BtnNext>();
	}
    void Update()
    {
		if(Input.GetMouseButtonDown(0) && NextBtn.activeSelf && NextBtn.transform.parent.gameObject.activeSelf)
        {
            vHit = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            Ray ray = HUDCam.ScreenPointToRay(Input.mousePosition);
            vHit3d = Physics.RaycastAll(ray, 100);

            // This needs exactly one 2D hit, tagged BG_Click, and no HUD hit within 100 units. A
            // click that also touches a sprite or a HUD widget does nothing.
            if (vHit.Length == 1 && vHit3d.Length == 0 && vHit[0].collider.tag == "BG_Click")
            {
				NextBtn_UIPlaySound_Sc.OnClick();
				NextBtn_Sc.OnClick();
            }
        }
    }
}
