using UnityEngine;
using UnityEngine.UI;

public class AudioEffect : MonoBehaviour
{
    /// <summary> 音效发生器 </summary>
    public AudioSource audioSource;

    /// <summary> 默认按钮音效 </summary>
    public AudioClip[] defaultAudio;
    public bool canPlay = true;

    // Use this for initialization
    void Awake()
    {
        // A missing "volueopen" key reads as 1, so sound starts out on.
        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {
            canPlay = true;
        }
        else
        {
            canPlay = false;
        }
        // Kept across scene loads so buttons in later scenes can still find it by name.
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        //设置音效发生器
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
