/*
 * Works as a hint button with a cooldown. A click while a hint is available calls hintHo on the
 * Levels object's component, shows and restarts the progress bar animation, and blocks further
 * hints. Each frame afterwards, the button checks whether the bar's renderer has been hidden
 * again. When it has, the button re-arms and spawns a particle effect.
 */
using UnityEngine;

public class BtnHintHo : MonoBehaviour {

	public GameObject Levels;
	public GameObject ProgressBar;
	public GameObject ParticleEffect;

	private Levels LevelsSc;

	private float progressBarValue;
	private bool useHint;

	private Animator Anim;
	private SpriteRenderer AnimRender;
	private BoxCollider BtnCollider;
	// Use this for initialization
	void Awake () {
		Anim = ProgressBar.GetComponent<Animator> ();
		AnimRender = ProgressBar.GetComponent<SpriteRenderer> ();
		BtnCollider = transform.GetComponent<BoxCollider> ();
	}

	void OnEnable (){
		useHint = true;
		AnimRender.enabled = false;
		Anim.enabled = false; 
	}
	// Update is called once per frame
	void Update () {
		if (!useHint)
		{
			// A hidden bar renderer ends the cooldown, and setting useHint here makes the particle
			// effect spawn only once per cooldown.
			if (!AnimRender.enabled)
			{
				useHint = true;
				Instantiate(ParticleEffect,transform.position,ParticleEffect.transform.rotation);
			}
		}
	}
	
	

	void OnClick()
	{


		LevelsSc = Levels.GetComponent ("Levels") as Levels;

		if (useHint)
		{
			LevelsSc.hintHo ();
			AnimRender.enabled = true;
			Anim.enabled = true; 
			Anim.Play (0);

			useHint = false;
		}
	}
}
