/*
 * Destroys its own object once its particle system should be finished, waiting the system's
 * duration plus one particle start lifetime.
 */
using UnityEngine;

public class AutoDestroyParticle : MonoBehaviour
{

    void Start()
    {
        if (gameObject.GetComponent<ParticleSystem>())
        {
            Destroy(gameObject, gameObject.GetComponent<ParticleSystem>().duration + gameObject.GetComponent<ParticleSystem>().startLifetime);
        }
    }
}
