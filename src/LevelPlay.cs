/*
 * Plays one level's sound and then moves to another level through GameManage. While playing is
 * set, each frame either waits for the sound to end and goes to levelID + 1, or, in shoudong mode,
 * reads a one-finger swipe.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelPlay : MonoBehaviour {

    public int levelID;
    public AudioSource sound;
    public GameObject levelHumenSpeak;
    public bool playing;

    public float moveX;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        EndJudge();
    }

    void EndJudge()
    {
        if(playing)
        {
            if(GameManage.instance.shoudong == false)
            {
                if(sound.isPlaying==false)
                {
                    // Cleared before switching so this level stops judging on later frames.
                    playing = false;
                    GameManage.instance.SelectLevelsOther(levelID + 1,false);
                }
            }else
            {
                SlidePage();
            }
        }    
    }

    public void SlidePage()
    {
        if(Input.touchCount ==1)
        {
            if(Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // The drag builds up across frames; for example, a Mouse X of 50 at a deltaTime of
                // 0.02 adds 1.0 and reaches the threshold.
                moveX += Input.GetAxis("Mouse X") * Time.deltaTime;
            }
            if(moveX>=1)
            {
                playing = false;
                moveX = 0;
                GameManage.instance.SelectLevelsOther(levelID-1,true);
            }
            else if(moveX<=-1)
            {
                playing = false;
                moveX = 0;
                GameManage.instance.SelectLevelsOther(levelID+1, false);
            }
        }else
        {
            // Lifting the finger or adding a second finger discards a partial swipe.
            moveX = 0;

        }

    }

    public void Play()
    {
        if(!playing)
        {
            if(!sound.isPlaying)
            {
               StartCoroutine(PlayAudio(0f));
            }

        }
    }
    IEnumerator PlayAudio(float time)
    {
        yield return new WaitForSeconds(time);
        int i= 0;
        // Yielding a float waits one frame, so this polls every frame while booking is set and
        // gives up after 10000 frames.
        while(GameManage.instance.booking == true && i < 10000 )
        {
            yield return Time.deltaTime;
            i++;
        }
        // Checked again after the wait, because the sound may have started in the meantime.
        if(!sound.isPlaying)
        {
            GameManage.instance.StopAllAudio();
            GameManage.instance.StopAllHumenAudio();
            sound.Play();
        }
        playing = true;
    }

}
