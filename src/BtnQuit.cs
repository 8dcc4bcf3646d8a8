/*
 * Stores a UI name on the pool manager singleton and switches to the "1_main" scene.
 */
using UnityEngine;

public class BtnQuit : MonoBehaviour {
	
	void OnClick () 
	{
        RPGPoolManager.Instance.m_strCurUI = "UIYizhitiandi";
        RPGPoolManager.Instance.ChangeScene("1_main", false);
	}
}
