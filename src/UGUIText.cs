using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Text subclass with no added behaviour, usable wherever a Text is expected.
/// </summary>
public class UGUIText : Text
{
    // Use this for initialization
    void Start()
    {

    }
}
