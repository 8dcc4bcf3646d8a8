using UnityEngine;
using UnityEngine.UI;

public class DontDestroyObj : MonoBehaviour
{
    public static DontDestroyObj instance;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Each new instance overwrites the static reference, and none is destroyed.
        instance = this;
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
