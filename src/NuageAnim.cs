/*
 * Drifts a cloud along its local x axis at moveSpeed units per second. It starts at a random x
 * between startX and endX and jumps back to startX once it passes endX.
 */
using UnityEngine;

public class NuageAnim : MonoBehaviour {

	public float startX = -11.0f;
	public float endX = 11.0f;
	public float moveSpeed = 2.5f;
	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(Random.Range(startX , endX) ,transform.localPosition.y, transform.localPosition.z);
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 vPos = transform.localPosition;

		if((float)vPos.x > endX){
			 transform.localPosition = new Vector3(startX ,transform.localPosition.y, transform.localPosition.z);

		}

			transform.Translate(new Vector3(moveSpeed * Time.deltaTime,0,0));
	}

}
