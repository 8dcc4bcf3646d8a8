/*
 * Plays a random reaction when the character is clicked. A 2D ray at the cursor must hit this
 * object's own collider while no reaction is running. Then every child Animation cross-fades to
 * one random clip from animTic, and an optional AudioSource plays. A coroutine later fades the
 * children back and clears animPlay.
 */
using UnityEngine;
using System.Collections;
 
public class AnimPerso : MonoBehaviour {
	public AnimationClip[] animTic;

	public GameObject[] ChildAnim;

	private bool animPlay;
	private RaycastHit2D vHit;

	private string animName = string.Empty;

	void Start () {
	
	}

	void Update () {

		if(Input.GetMouseButtonDown(0)){
			
			vHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector2.zero);
			
			if(vHit.collider == GetComponent<Collider2D>() && animPlay == false){
				animPlay = true;

				// Read before the cross-fade, so it holds the idle clip that waitEndAnim returns
				// to.
				animName = ChildAnim[0].GetComponent<Animation>().clip.name;
				
				animClipPerso(animTic[Random.Range(0,animTic.Length)]);

				if(GetComponent<AudioSource>() != null){
					GetComponent<AudioSource>().Play();

				}

			}
		}

	}

	void animClipPerso(AnimationClip anim){

	  for(int kk = 0; kk < ChildAnim.Length; kk++) {
		ChildAnim[kk].GetComponent<Animation>().CrossFade(anim.name,Time.deltaTime);
          }
		StartCoroutine("waitEndAnim");
	}

	IEnumerator waitEndAnim(){
		
		// Only the first child is polled, every 0.1 s; all the others are faded back when it
		// stops.
		while(ChildAnim[0].GetComponent<Animation>().isPlaying){
			yield return new WaitForSeconds(0.1f);
		}

		for(int kk = 0; kk < ChildAnim.Length; kk++) {
		ChildAnim[kk].GetComponent<Animation>().CrossFade(animName,Time.deltaTime);
          }
		
		animPlay = false;
	}

}
