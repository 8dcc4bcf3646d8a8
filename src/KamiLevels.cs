/*
 * Sets itself as the shared static instance when it wakes. It then gathers the AudioSource on each
 * level's levelHumenSpeak object, in the same order as levels.
 */
using UnityEngine;

public class KamiLevels : MonoBehaviour {

    public static KamiLevels instance;
    public LevelPlay[] levels;
    public AudioSource[] levelsOfHumenAudio;

    void Awake()
    {
        instance = this;
        // Always rebuilt to match levels, replacing any array set in the Inspector.
        levelsOfHumenAudio = new AudioSource[levels.Length];
        for (int i = 0; i < levels.Length; i++)
        {
            levelsOfHumenAudio[i] = levels[i].levelHumenSpeak.GetComponent<AudioSource>();
        }
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
