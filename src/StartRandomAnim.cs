/*
 * On each enable, plays the default clip from a random start time, so copies move out of step.
 */
using UnityEngine;

public class StartRandomAnim : MonoBehaviour 
{

	void OnEnable()
	{
		string name = GetComponent<Animation>().clip.name;
		GetComponent<Animation>()[name].time = Random.Range(0f, GetComponent<Animation>()[name].length);
		GetComponent<Animation>().Play(name);
	}
}
