/*
 * Builds a 2048×1024 fully transparent canvas texture and a plane mesh of the same size, giving
 * the mesh to every MeshCollider found from this object upward; in Pading mode the pad is also
 * shifted and enlarged.
 */
using UnityEngine;

public class StampSketchpad : Sketchpad
{
   void Awake()
    {
        //建立桌面透明貼圖
        base.Awake();

        // The loaded texture only supplies its format; the next line replaces it.
        Sketchpad_T = Resources.Load("Perfabs/Textures/Sticker_D", typeof(Texture2D)) as Texture2D;
        Sketchpad_T = new Texture2D(2048, 1024, Sketchpad_T.format, true);
        Color[] tranColors = new Color[Sketchpad_T.width * Sketchpad_T.height];
        for (int a = 0; a < tranColors.Length; a++)
        {
            tranColors[a] = new Color(1, 1, 1, 0);
        }
        Sketchpad_T.SetPixels(0, 0, Sketchpad_T.width, Sketchpad_T.height, tranColors);
        Sketchpad_T.Apply();
        GetComponent<MeshRenderer>().material.mainTexture = Sketchpad_T;

        //建立桌面碰撞
        Mesh mesh = TextureTools.CreatePlaneMesh(2048, 1024);
        GetComponent<MeshFilter>().mesh = mesh;
        for (int a = 0; a < SketchpadMeshColliders.Length; a++)
        {
            SketchpadMeshColliders[a].sharedMesh = mesh;
        }

    }

    void Start()
    {
        // Disables DrawMeshCollider until a stroke enables it.
        base.Start();
        //FreePading模式,地板大小一般
        if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.Pading)
        {
            transform.localPosition = new Vector3(-0.6f, 1, 0);
            transform.localScale = new Vector3(1.13f, 1.13f, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }


}
