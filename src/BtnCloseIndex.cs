/*
 * Hides the index panel when this widget receives an OnClick message.
 */
using UnityEngine;

public class BtnCloseIndex : MonoBehaviour {

	public GameObject Panel_Index;
	
	void OnClick () 
	{
		Panel_Index.SetActive(false);
	}
}
