/*
 * Builds a blank 2048 by 1024 drawing surface for the Sketchpad base. It fills a new texture with
 * transparent white and puts it on a matching plane mesh, which the renderer and every collider in
 * SketchpadMeshColliders share.
 */
using UnityEngine;

public class BackroundSketchpad : Sketchpad {

    void Awake()
    {
        base.Awake();
        Sketchpad_T = Resources.Load("Perfabs/Textures/Sticker_D", typeof(Texture2D)) as Texture2D;
        // Only the format of the loaded texture is kept, and this new texture replaces it.
        Sketchpad_T = new Texture2D(2048, 1024, Sketchpad_T.format, false);
        Color[] allBlack = new Color[Sketchpad_T.width * Sketchpad_T.height];
        for (int i = 0; i < allBlack.Length; i++)
        {
            allBlack[i] = new Color(1, 1, 1, 0);
        }
        Sketchpad_T.SetPixels(0, 0, Sketchpad_T.width, Sketchpad_T.height, allBlack);
        Sketchpad_T.Apply();
        GetComponent<MeshRenderer>().material.mainTexture = Sketchpad_T;
        Mesh m = TextureTools.CreatePlaneMesh(2048,1024);
        GetComponent<MeshFilter>().mesh = m;
        for (int i = 0; i < SketchpadMeshColliders.Length; i++)
        {
            SketchpadMeshColliders[i].sharedMesh = m;
        }
    }
	// Use this for initialization
	void Start () 
    {
        base.Start();
	}
	
	// Update is called once per frame
	void Update () 
    {

	}


}
