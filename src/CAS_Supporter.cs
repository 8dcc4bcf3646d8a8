using UnityEngine;

public class CAS_Supporter : MonoBehaviour
{
    private GUIStyle gs;

    // Use this for initialization
    void Awake()
    {
        // Style is built in Awake for use from OnGUI.
        gs = new GUIStyle();
        gs.fontSize = 32;
        gs.normal.textColor = Color.red;
    }


    void OnGUI()
    {
    }
}
