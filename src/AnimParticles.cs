/*
 * On a left click that hits this object's 2D collider, it either spawns a copy of Particles at the
 * cursor or replays Particles in place with an optional sound.
 */
using UnityEngine;

public class AnimParticles : MonoBehaviour
{

	public GameObject Particles;
	public bool ClickPos;
	private RaycastHit2D vHit;

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			// A zero-direction ray only picks the collider under the cursor point.
			vHit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

			if(vHit.collider == GetComponent<Collider2D>())
			{
				GameObject particleClone = null;
				if(ClickPos)
				{

					Vector3 spawnPoz = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					particleClone = (GameObject)Instantiate(Particles,spawnPoz,Quaternion.identity);

					particleClone.layer = gameObject.layer;
				}else
				{
					// The replay is skipped while the system is still playing, so repeated clicks
					// do not restart it.
					if(!Particles.GetComponent<ParticleSystem>().isPlaying)
					{





						Particles.GetComponent<ParticleSystem>().Play();

						if(GetComponent<AudioSource>()!=null)
							GetComponent<AudioSource>().Play();
					}
				}

			}
		
		}
	
	}
	
	
}
