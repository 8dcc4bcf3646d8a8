/*
 * Gives each listed object's material a render queue just above the transparent queue, in array
 * order, so later entries render later.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
    public const int Transparent = 3000;

    public GameObject[] RenderZ;
    public int StartRenderZ = 1;

    void Awake()
    {
        for (int i = 0; i < RenderZ.Length; i++)
        {
            // With StartRenderZ 1, entries receive 3001, 3002, 3003 and so on; .material gives
            // each renderer its own material instance.
            RenderZ[i].GetComponent<Renderer>().material.renderQueue = Transparent + i + StartRenderZ;
        }
    }
}
