/*
 * Stops any particle systems on the direct children at start. It then fades the sprite's alpha
 * down each frame and removes this component once the alpha reaches zero.
 */
using UnityEngine;

public class HoDisparitionFx : MonoBehaviour {

	private SpriteRenderer renderer;

	private float AlphaSpeed = 0.75f;
	private float Alpha = 1.0f;
	// Use this for initialization
	void Start () {
		renderer = GetComponent("SpriteRenderer") as SpriteRenderer;

		if(gameObject.transform.childCount>0)
		{
			for(int i=0;i<gameObject.transform.childCount;i++)
			{
				if(gameObject.transform.GetChild(i).GetComponent<ParticleSystem>()!=null)
				{
					gameObject.transform.GetChild(i).GetComponent<ParticleSystem>().Stop();
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

		// At 0.75 per second, alpha falls from 1 to 0 in about 1.33 seconds.
		Alpha -= AlphaSpeed * Time.deltaTime;

		renderer.color = new Color (255, 255, 255, Alpha);

		if (Alpha <= 0.0f) 
		{
		
			// Only this component is destroyed, so the object remains with its last, transparent
			// colour.
			Destroy(this);
		}

	}
}
