/*
 * Plays the "feiji" animation at random. Whenever the clip is idle and no pause is running, Update
 * starts AnimPlayIE, which rolls a number from 0 to 9. On 0 it plays the clip, on 1 it tries again
 * next frame, and otherwise it pauses 3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIfeiji : MonoBehaviour {
    Animation anim;
    bool animCanPlay = true;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animation>();
    }
	
	// Update is called once per frame
	void Update () {
        if (!anim.isPlaying && animCanPlay)
        {
            StartCoroutine(AnimPlayIE());
        }
	}

    IEnumerator AnimPlayIE()
    {
        // Integer Range excludes 10, so s is a whole number from 0 to 9: a 1 in 10 chance to play
        // and 8 in 10 to pause.
        float  s=UnityEngine.Random.Range(0, 10);
        if (s < 1)
        {
            anim.Play("feiji");
        }
        else if (s < 2)
        {
            yield break;
        }
        else
        {
            animCanPlay = false;
            yield return new WaitForSeconds(3);
            animCanPlay = true;
        }
    }
}
