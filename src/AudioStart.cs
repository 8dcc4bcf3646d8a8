using UnityEngine;
using UnityEngine.UI;

public class AudioStart : MonoBehaviour
{
    private static AudioStart instance;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        // Uses the same "volueopen" key and default of 1 as the click sounds.
        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {
            // Runs in Awake so the music state follows the setting before the first frame.
            GetComponent<AudioSource>().Play();
        }
        else
        {
            GetComponent<AudioSource>().Stop();
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

}
