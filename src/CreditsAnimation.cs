/*
 * Scrolls an NGUI panel vertically by moving its transform and its clip region in opposite
 * directions, so the clipped window stays fixed while the content moves.
 */
using UnityEngine;

public class CreditsAnimation : MonoBehaviour {

	private UIPanel panelSc;
	public float currentPos;
	public float moveSpeed = 2f;
	public float startPos = 1240f;
	public float endPos = -1240f;
	
	void Awake()
	{
		panelSc = (UIPanel)GetComponent("UIPanel");
	}

	// Use this for initialization
	void OnEnable () 
	{
		// Picks up from the panel's current offset, so re-enabling does not jump.
		currentPos = -transform.localPosition.y;
		transform.localPosition = new Vector3(0,-currentPos,0);
		panelSc.baseClipRegion = new Vector4(0f,currentPos,panelSc.baseClipRegion.z,panelSc.baseClipRegion.w);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While the left button is held, vertical mouse motion drives the scroll instead of the
		// constant drift.
		if(Input.GetMouseButton(0))
			currentPos -= moveSpeed*Input.GetAxis("Mouse Y")*10;
		else
			currentPos -= moveSpeed;
		
		// Wraps around: once the position passes endPos (-1240 by default), the scroll restarts at
		// startPos (1240).
		if(currentPos < endPos)
			currentPos = startPos;
		
		transform.localPosition = new Vector3(0,-currentPos,0);
		panelSc.baseClipRegion = new Vector4(0f,currentPos,panelSc.baseClipRegion.z,panelSc.baseClipRegion.w);
	}
}
