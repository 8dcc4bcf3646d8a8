using UnityEngine;
/// <summary>
/// 圖層
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]
public class Sketchpad : MonoBehaviour
{
    public Texture2D Sketchpad_T;
    /// <summary>
    /// 底色
    /// </summary>
    public Texture2D Sketchpad_A;
    /// <summary>
    /// 線條
    /// </summary>
    public Texture2D Sketchpad_L;
    /// <summary>
    /// 前貼紙
    /// </summary>
    public Texture2D Sketchpad_F;

    public MeshCollider DrawMeshCollider;

    /// <summary>
    /// Includes this object's own collider along with those of its parents.
    /// </summary>
    public MeshCollider[] SketchpadMeshColliders;

    protected  void Awake()
    {
        SketchpadMeshColliders=GetComponentsInParent<MeshCollider>();
        DrawMeshCollider = GetComponent<MeshCollider>();
    }
    protected void Start()
    {
        // Disabled until a press on this pad enables it for the stroke.
        DrawMeshCollider.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
