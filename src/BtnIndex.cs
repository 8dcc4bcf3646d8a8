/*
 * Shows the index panel when this widget is clicked.
 */
using UnityEngine;

public class BtnIndex : MonoBehaviour {

	public GameObject Panel_Index;
	
	void OnClick () 
	{
		Panel_Index.SetActive(true);
	}
}
