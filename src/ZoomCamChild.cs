/*
 * Copies the main camera's orthographic size onto this camera after each frame's Update, so both
 * zoom together.
 */
using UnityEngine;

public class ZoomCamChild : MonoBehaviour
{
    private Camera myCam;
    void Awake()
    {
        myCam = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        myCam.orthographicSize = Camera.main.orthographicSize;
    }
}
