/*
 * Sets the frame-rate target and the vertical sync count once, on Awake.
 */
using UnityEngine;

public class Framerate : MonoBehaviour
{

    void Awake()
    {
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 2;
    }
}
