/*
 * Hides the help window when this widget is clicked.
 */
using UnityEngine;

public class BtnHelpClose : MonoBehaviour {
	
	public GameObject HelpWindow;
	
	void OnClick () 
	{
		HelpWindow.SetActive(false);
	}
}
