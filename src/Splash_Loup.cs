/*
 * Lets other code play this object's particle system on demand.
 */
using UnityEngine;

public class Splash_Loup : MonoBehaviour {

	public void animSplash(){

		transform.GetComponent<ParticleSystem>().Play();

	}
}
