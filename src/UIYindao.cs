/*
 * Plays guide voice clips on this object's AudioSource and lowers the object named Audio to volume
 * 0.1 while a clip plays. Full volume comes back when the clip ends or exit is called.
 */
using UnityEngine;
using System.Collections;

public class UIYindao : MonoBehaviour {

    public AudioClip[] yindaoAudio;

    private AudioSource auds;
    // Use this for initialization
    void Start ()
    {
        auds = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void playAudiao(int i)
    {
        Debug.Log("audiotest----"+i);
        auds.clip = yindaoAudio[i];
        auds.Play();
        // Stopping earlier coroutines first leaves one ducking loop running, so an older loop
        // cannot restore the volume halfway through the new clip.
        StopAllCoroutines();
        StartCoroutine("ReduceBGAudio");
    }

    public void BtnYindaoOnClick()
    {
        transform.parent.Find("Yindao").gameObject.SetActive(true);
    }

   

    public void exit()
    {
        gameObject.SetActive(false);
        StopAllCoroutines();
        GameObject.Find("Audio").GetComponent<AudioSource>().volume = 1;
    }

    public IEnumerator ReduceBGAudio()
    {
        yield return null;
        GameObject.Find("Audio").GetComponent<AudioSource>().volume = 0.1f;
        
        while (auds.isPlaying)
        {
                  
            yield return null;
        }
        GameObject.Find("Audio").GetComponent<AudioSource>().volume = 1;
    }

}
