/*
 * Keeps the AudioSource found in Awake so other code can swap its clip and play it.
 */
using UnityEngine;

public class ChangeSoundClip : MonoBehaviour {
    private AudioSource myAudioSource;
 
    void Awake ()
    {
        myAudioSource = GetComponent<AudioSource>();
    }
	
	public void ChangeSndClip(AudioClip Clip)
	{
		myAudioSource.clip = Clip;
	}

    public void playSound()
    {
        myAudioSource.Play();
    }
}
