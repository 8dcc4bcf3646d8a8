/*
 * A hint button: a click while it is armed asks Levels for a hint, shows the progress bar and
 * plays it from the start. Once the bar's renderer is hidden again, the button re-arms and spawns
 * a particle effect.
 */
using UnityEngine;

public class BtnHintGame : MonoBehaviour 
{
	public GameObject Levels;
	public GameObject ProgressBar;
	public GameObject ParticleEffect;
	private Levels LevelsSc;
	private float progressBarValue;
	private bool useHint = false;
	private Animator Anim;
	private SpriteRenderer AnimRender;
	
	void Awake () 
	{
		Anim = ProgressBar.GetComponent<Animator>();
		AnimRender = ProgressBar.GetComponent<SpriteRenderer>();
	}
	
	void OnEnable()
	{
		useHint = true;
		AnimRender.enabled = false;
		Anim.enabled = false;
	}
	
	void Update()
	{
		// Setting useHint first means the particle effect spawns once, not on every frame that the
		// bar stays hidden.
		if(!useHint && !AnimRender.enabled)
		{
			useHint = true;
			Instantiate(ParticleEffect, transform.position, ParticleEffect.transform.rotation);
		}
	}
	
	void OnClick()
	{
		LevelsSc = Levels.GetComponent("Levels") as Levels;
	
		if(useHint)
		{
			LevelsSc.hintGame();
			AnimRender.enabled = true;
			Anim.enabled = true;
			Anim.Play(0);
			useHint = false;
		}
	}
}
