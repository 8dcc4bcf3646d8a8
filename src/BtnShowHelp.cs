/*
 * Shows the help panel when this widget is clicked.
 */
using UnityEngine;

public class BtnShowHelp : MonoBehaviour {
	
	public GameObject Panel_Help;
	
	void OnClick () 
	{
		Panel_Help.SetActive(true);
	}
}
