using UnityEngine;
using UnityEngine.UI;

public class DontDestroyObj : MonoBehaviour
{
    public static DontDestroyObj instance;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        // The first instance keeps the static reference; later copies are destroyed.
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
