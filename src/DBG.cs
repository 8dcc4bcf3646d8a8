/*
 * Sends every message to the Unity console and to a static text buffer shared by all instances.
 * OnGUI can show that buffer in an on-screen box, and the buffer grows with each call until the
 * clear button empties it.
 */
using UnityEngine;

using System;

public class DBG : MonoBehaviour { 
    public static string debugString = string.Empty;
    public bool isDebugShow = false;
    public static void DEBUG_MSG(System.Object s) {

        printLog(s.ToString());
        Debug.Log(s);
		
    }
	
    public static void WARNING_MSG(System.Object s) {
        
        Debug.LogWarning(s);
        printLog(s.ToString());
    }
	
    public static void ERROR_MSG(System.Object s) {
        
        Debug.LogError(s);
		printLog(s.ToString());
    }
    public static void ImportantError(System.Object s)
    {
        Debug.LogError(s);
        printLog(s.ToString());
    }

    void OnGUI() 
	{
		if(GUI.Button(new Rect(80, 0, 100, 50), "show log"))
		{
			isDebugShow = !isDebugShow;
		}
		if(GUI.Button(new Rect(180, 0, 100, 50), "clear"))
		{
			debugString = string.Empty;
		}
		if(isDebugShow)
		GUI.TextArea(new Rect(50, 150, 300, 300), debugString);
	}
	
	
	public static void printLog(string log)
	{
		// Each entry ends with CRLF so the text area shows one message per line.
		debugString += log + "\r\n";
	}
	
}
