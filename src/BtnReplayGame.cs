/*
 * A replay button that spawns a particle effect each time it is enabled and asks Levels to replay
 * on click.
 */
using UnityEngine;

public class BtnReplayGame : MonoBehaviour 
{
	public GameObject Levels;
	public GameObject ParticleEffect;
	private Levels LevelsSc;
	
	void OnEnable()
	{
		Instantiate(ParticleEffect, transform.position, ParticleEffect.transform.rotation);
	}
	
	void OnClick()
	{
		LevelsSc = Levels.GetComponent("Levels") as Levels;
		LevelsSc.replayGame();
	}
}
