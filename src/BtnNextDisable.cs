/*
 * Acts as the disabled next button. Clicking it hides the Levels navigation buttons, shows a popup
 * with its sound, and wires the popup's close and backdrop buttons to restore them. Show records
 * whether the popup is open, and InteractionClick reads it to ignore scene clicks.
 */
using UnityEngine;

public class BtnNextDisable : MonoBehaviour {

	public GameObject Panel_Popup_Go;
	public GameObject Close_Popup_Go;
	public GameObject Black_Popup_Go;
	public GameObject Levels;
	Levels LevelsSc;
	UILocalize Ho_PopupLoc_Sc;
	UIPlaySound PopupSound_Sc;
	bool Show;

	void Awake(){
		// Expects the popup's second child to carry the sound, and that child's second child to
		// carry the localized text.
		Ho_PopupLoc_Sc = Panel_Popup_Go.transform.GetChild(1).transform.GetChild(1).GetComponent("UILocalize") as UILocalize;
		PopupSound_Sc = Panel_Popup_Go.transform.GetChild(1).GetComponent("UIPlaySound") as UIPlaySound;
       
		LevelsSc = Levels.GetComponent("Levels") as Levels;
	}

	public void setPopup(string Txt){
		Ho_PopupLoc_Sc.key=Txt;
	}

	public bool isShow(){
		return Show;
	}

    void OnClick()
    {
		Show = true;
		LevelsSc.nextButton.SetActive(false);
		LevelsSc.prevButton.SetActive(false);
		LevelsSc.nextButtonDisable.SetActive(false);
		Panel_Popup_Go.SetActive(true);
		UIButton Close_Popup_Button_Sc = Close_Popup_Go.GetComponent("UIButton") as UIButton;
		EventDelegate.Set(Close_Popup_Button_Sc.onClick, OnClose);
		UIButton Black_Popup_Button_Sc = Black_Popup_Go.GetComponent("UIButton") as UIButton;
		EventDelegate.Set(Black_Popup_Button_Sc.onClick, OnClose);
		PopupSound_Sc.Play();
    }

	void OnClose(){
		Show = false;
		LevelsSc.nextButton.SetActive(true);
		LevelsSc.prevButton.SetActive(true);
		LevelsSc.nextButtonDisable.SetActive(true);
		Panel_Popup_Go.SetActive(false);
		
	}
}
