/*
 * Replay button: spawns a particle effect every time it is enabled and, on click, calls replayHo
 * on the Levels object's component.
 */
using UnityEngine;
public class BtnReplayHo : MonoBehaviour {

	public GameObject Levels;

	private Levels LevelsSc;

	public GameObject ParticleEffect;
	// Use this for initialization
	void OnEnable()
	{
		Instantiate(ParticleEffect,transform.position,ParticleEffect.transform.rotation);
	}

	void OnClick()
	{


		LevelsSc = Levels.GetComponent ("Levels") as Levels;

			LevelsSc.replayHo ();
	
	}
}
