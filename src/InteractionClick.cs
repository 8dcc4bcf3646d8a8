/*
 * Latches a flag when a left click hits this object's 2D collider, once initClick has supplied the
 * popup button to consult.
 */
using UnityEngine;

public class InteractionClick : MonoBehaviour {
	private bool clickOk = false;
	private bool Start = false;
    RaycastHit2D vHit;
	BtnNextDisable BtnNextDisable_Sc;
	GameObject nextButtonDisable;

	public void initClick(GameObject nextButtonD){
		nextButtonDisable = nextButtonD;
		BtnNextDisable_Sc = nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;
		Start = true;
	}
	
	void Update () {
		if(Start){
			// Clicks are ignored while the disabled-next popup is showing.
			if(Input.GetMouseButtonDown(0) && !BtnNextDisable_Sc.isShow()){
				vHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				if (vHit.collider != null && vHit.collider == GetComponent<Collider2D>()){
					Debug.Log (clickOk);
					clickOk = true;
				} 						
			}
		}
	}

	/// <summary>
	/// clickOk stays true until the caller resets it here.
	/// </summary>
	public void ResetClick(){
		clickOk = false;
	}

	public bool ObjectClick(){
		return clickOk;
	}   
}
