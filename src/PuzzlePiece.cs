using UnityEngine;

/// <summary>
/// Drag handler for one puzzle piece; does nothing until initPiece has run, since Start stays false
/// and BtnNextDisable_Sc stays null until then.
/// </summary>
public class PuzzlePiece : MonoBehaviour {
	private Vector3 screenPoint;
	private Vector3 offset;
	private Vector3 curScreenPoint;
	private Vector3 curPosition;
	private RaycastHit2D[] vHit;
	private	bool DragOn;

	private bool Start;
	private BtnNextDisable BtnNextDisable_Sc;
	private GameObject nextButtonDisable;
	private LayerMask PuzzleMask;

	public bool child;
	
	public void initPiece(GameObject nextButtonD, bool isChild, LayerMask layer){
		nextButtonDisable = nextButtonD;
		BtnNextDisable_Sc = nextButtonDisable.GetComponent("BtnNextDisable") as BtnNextDisable;
		PuzzleMask = layer;
		child = isChild;
		Start = true;
	}

	void Update () {
		if(Start){
			if(Input.GetMouseButtonDown(0)){ //Input detection
				// Input is ignored while the disabled-next popup is showing, so a tap on that
				// popup never starts a drag.
				if(!BtnNextDisable_Sc.isShow()){
					Vector2 clickOnPieceWorldPossition = Camera.main.ScreenToWorldPoint(Input.mousePosition); //get the mouse click position
					// A zero direction makes the cast a point test, returning every 2D collider
					// under the click, not just the top one.
					vHit = Physics2D.RaycastAll(clickOnPieceWorldPossition, Vector2.zero); //detect what was hit
					for(int i=0; i<vHit.Length; i++) {
						if(vHit[i].collider == GetComponent<Collider2D>()){ //check if it is the right collider
							// A child piece moves its parent, so the whole group is dragged
							// together and keeps its layout.
							if(child)
								screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.parent.transform.position); //get child puzzle pice position
							else
								screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position); //get main puzzle pice position
							// The offset keeps the grab point under the finger instead of snapping
							// the piece centre to it.
							if(child)
								offset = gameObject.transform.parent.transform.position - Camera.main.ScreenToWorldPoint(
									new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z)); //mouse position in the world
							else
								offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(
									new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z)); //mouse position in the world
							DragOn = true;
						}
					}
				}
			} else if (Input.GetMouseButton(0) && DragOn && !(BtnNextDisable_Sc.isShow ())) { //Drag is on
				// Reusing the depth recorded at press time keeps the piece on its original plane
				// while dragging.
				curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
				curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset; //convert screen position to world position
				if(child)
					transform.parent.transform.position = curPosition;
				else
					transform.position = curPosition;
			} else if (Input.GetMouseButtonUp(0) && DragOn && !(BtnNextDisable_Sc.isShow ())) { //Drag is off
				// The release is ignored while the popup is showing, so DragOn can stay true until
				// a later release.
				DragOn = false;
			}
		} //End Start
	}
}
