/*
 * Plays a random clip from this object's Animation, either on click or, unless onClickOnly is set,
 * with a one-in-200 chance each frame; animPlay blocks a new clip until the current one ends.
 */
using UnityEngine;
using System.Collections;

public class AnimationBG : MonoBehaviour {
	public bool onClickOnly = false;

	private string[] AnimsName;
	private bool animPlay = false;
	private RaycastHit2D vHit;
	
    void Awake()
    {
        // Clip names are cached once so playAnim can pick one by index.
        int K=GetComponent<Animation>().GetClipCount();
        int i =0;
        AnimsName = new string[K];
        foreach (AnimationState stateName in GetComponent<Animation>())
        {
            AnimsName[i] = stateName.name;
            i++;
        }

    }

	void Update () {

		if(Random.Range(0,200) == 1 && !onClickOnly)
		{
			playAnim();


		}
		if(Input.GetMouseButtonDown(0))
		{
			vHit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

			if(vHit.collider == GetComponent<Collider2D>())
				playAnim();
		}
	}
	void playAnim()
	{
		if(!animPlay)
		{

			animPlay = true;

			GetComponent<Animation>().Play(AnimsName[Random.Range(0,AnimsName.Length)]);

			if(GetComponent<AudioSource>()!=null)
				GetComponent<AudioSource>().Play();
		}
		// A polling coroutine starts on every call, even when blocked, and each one clears
		// animPlay once nothing is playing.
		StartCoroutine("waitEndAnim");
	}

	IEnumerator waitEndAnim()
	{
		while(GetComponent<Animation>().isPlaying)
		{
			yield return new WaitForSeconds(0.1f);
		}
		animPlay = false;
	}
	

}
