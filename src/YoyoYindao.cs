/*
 * Plays guide voice clips, ducking the object named Audio to 0.1 volume until the clip ends.
 */
using UnityEngine;
using System.Collections;

public class YoyoYindao : MonoBehaviour
{
	public AudioClip[] yingdaoAudio;

	AudioSource auds;
	void Awake()
	{
		DontDestroyOnLoad(this);
		auds=GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void MainYindaoAudio(int j,bool always=false)
	{
		// A stored 11 marks clip j as played; always=true skips setting it.
		if(PlayerPrefs.GetInt("MainYindaoAudio"+j+string.Empty)==11)
		{
			return;
		}
		if(!always)
		{
			PlayerPrefs.SetInt("MainYindaoAudio"+j+string.Empty,11);
		}
		auds.clip=yingdaoAudio[j];
		auds.Play();
		// Stops an earlier ReduceBGAudio, which would otherwise restore full volume mid-clip.
		StopAllCoroutines();
		StartCoroutine ("ReduceBGAudio");
	}

	public void isLoginAudio()
	{
		// Clip 0 plays when no token is held.
		if(CSingleton<HttpNetWorkMgr>.Instance.m_strToken==null
		   ||CSingleton<HttpNetWorkMgr>.Instance.m_strToken == string.Empty)
		{
			auds.clip=yingdaoAudio[0];
			auds.Play();
		}
	}
	public IEnumerator ReduceBGAudio()
	{
		yield return null;//等一帧，让另一个脚本关上bg
		GameObject.Find("Audio").GetComponent<AudioSource>().volume=0.1f;
		
		while(auds.isPlaying)
		{
			yield return null;
		}
		GameObject.Find("Audio").GetComponent<AudioSource>().volume=1f;
		
	}

}
