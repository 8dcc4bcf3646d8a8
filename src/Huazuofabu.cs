using UnityEngine;

public class Huazuofabu : MonoBehaviour {

    // Use this for initialization
    void Start () {

        // Runs on entering the publish scene, using the texture and track stored by ChangeScne
        // before the load.
        DrawGameUI.instance.DrawFinish();
        DdDrawing.instance.DrawEdiMaterial.mainTexture = HuazuoManage.Instance.m_texture;
        DdDrawing.instance.DrawCourseAnalysis(HuazuoManage.Instance.m_strTrank);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
