using UnityEngine;

public class DdCam : MonoBehaviour {


    private Canvas can;

    // Use this for initialization
    void Start () {
        // Assumes a Canvas on this object; the main camera is assigned in Start so it exists by
        // then.
        can = GetComponent<Canvas>();
        can.worldCamera = Camera.main;
    }

    // Update is called once per frame
    void Update () {
    
    }
}
