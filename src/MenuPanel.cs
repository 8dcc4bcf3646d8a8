/*
 * Each time the menu opens, it shows Continue only when a level is saved and the story flag is not
 * "True".
 */
using UnityEngine;

public class MenuPanel : MonoBehaviour {

	public GameObject btnContinue;
	public GameObject btnQuit;

	void Awake()
	{
	}

	void OnEnable()
	{
		if(PlayerPrefs.HasKey("Level"))
		{
			if(PlayerPrefs.GetString("Story_Finish")=="True")
			{
				btnContinue.SetActive(false);
			}
			else
			{
				btnContinue.SetActive(true);
			}
		}
		else
		{
			btnContinue.SetActive(false);
		}
	}
}
