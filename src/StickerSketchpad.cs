/*
 * Sets up a sticker pad sized by Sketchpad_F: one plane mesh of that size goes to the collider
 * chain and to three child renderers showing Sketchpad_F, a scaled copy of a loaded texture, and
 * Sketchpad_A, each with an unlit transparent shader at the parent's origin.
 */
using UnityEngine;

public class StickerSketchpad : Sketchpad
{
    // Start is called before the first frame update
    void Awake()
    {
        base.Awake();
        //建立物件的貼圖跟碰撞
        Texture2D texture = Resources.Load("Perfabs/Textures/Sticker_D", typeof(Texture2D)) as Texture2D;
        // Sketchpad_F must be assigned before Awake, since its size sets both this texture and the
        // mesh.
        texture = TextureTools.ScaleTexture(texture, Sketchpad_F.width, Sketchpad_F.height);
        texture.Apply();
        Mesh mesh = TextureTools.CreatePlaneMesh(Sketchpad_F.width, Sketchpad_F.height);
        for (int a = 0; a < SketchpadMeshColliders.Length; a++)
        {
            SketchpadMeshColliders[a].sharedMesh = mesh;
        }
        //建立前中後的貼圖
        CreatForwardTexture(mesh);
        // This child shows the same texture object later stored in Sketchpad_T, so pixels applied
        // to Sketchpad_T appear here.
        CreatDrawTexture(mesh, texture);
        CreatBackTexture(mesh);
       Sketchpad_T = texture;
    }

    void Start()
    {
        base.Start();
    }
    void Update()
    {

    }

    //建立後的貼圖
    void CreatBackTexture(Mesh mesh)
    {
        // Each helper adds a child with its own material instance on the shared mesh; the children
        // get no collider, so raycasts hit only the colliders set up in Awake.
        GameObject Objmesh = new GameObject();
        Objmesh.transform.SetParent(transform);
        Objmesh.transform.localPosition = new Vector3(0, 0, 0);
        MeshRenderer meshRenderer = (MeshRenderer)Objmesh.AddComponent(typeof(MeshRenderer));
        MeshFilter meshCollider = (MeshFilter)Objmesh.AddComponent(typeof(MeshFilter));
        meshCollider.mesh = mesh;
        meshRenderer.material.shader = Shader.Find("Unlit/Transparent");
        
        meshRenderer.material.mainTexture = Sketchpad_A;
    }
    void CreatDrawTexture(Mesh mesh, Texture2D texture)
    {
        GameObject Objmesh = new GameObject();
        Objmesh.transform.SetParent(transform);
        Objmesh.transform.localPosition = new Vector3(0, 0, 0);
        MeshRenderer meshRenderer = (MeshRenderer)Objmesh.AddComponent(typeof(MeshRenderer));
        MeshFilter meshCollider = (MeshFilter)Objmesh.AddComponent(typeof(MeshFilter));
        meshCollider.mesh = mesh;
        meshRenderer.material.shader = Shader.Find("Unlit/Transparent");
        meshRenderer.material.mainTexture = texture;

    }
    void CreatForwardTexture(Mesh mesh)
    {
        GameObject Objmesh = new GameObject();
        Objmesh.transform.SetParent(transform);
        Objmesh.transform.localPosition = new Vector3(0, 0, 0);
        MeshRenderer meshRenderer = (MeshRenderer)Objmesh.AddComponent(typeof(MeshRenderer));
        MeshFilter meshCollider = (MeshFilter)Objmesh.AddComponent(typeof(MeshFilter));
        meshCollider.mesh = mesh;
        meshRenderer.material.shader = Shader.Find("Unlit/Transparent");
        meshRenderer.material.mainTexture = Sketchpad_F;
    }
}
