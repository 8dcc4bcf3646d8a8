/*
 * Routes one button's click to a Levels action, chosen by whichever setPopup method ran last. Each
 * setter replaces the button's onClick list, so only the latest handler fires. Every handler looks
 * up the Levels component again when it is clicked.
 */
using UnityEngine;

public class BtnClosePopup : MonoBehaviour {
    public GameObject Levels;
	Levels LevelsSc;
	UIButton btnSc;
    // Update is called once per frame
    void Update()
    {
        // In debug builds, a three-finger touch invokes the first click handler on every frame it
        // is held. btnSc is assigned only by one of the setPopup methods.
        if (Debug.isDebugBuild && Input.touchCount == 3)
        {
            //REGIE NEXT
           btnSc.onClick[0].Execute();
        }
    }

	public void setPopupStartGame(){
		btnSc = gameObject.GetComponent("UIButton") as UIButton;
		EventDelegate.Set(btnSc.onClick, OnClickCloseStartGame);
	}

	public void setPopupEndGame(){
		btnSc = gameObject.GetComponent("UIButton") as UIButton;
		EventDelegate.Set(btnSc.onClick, OnClickCloseEndGame);
	}
	
	public void setPopupStartHo(){
		btnSc = gameObject.GetComponent("UIButton") as UIButton;
		EventDelegate.Set(btnSc.onClick, OnClickCloseStartHo);
	}

	public void setPopupEndHo(){
		btnSc = gameObject.GetComponent("UIButton") as UIButton;
		EventDelegate.Set(btnSc.onClick, OnClickCloseEndHo);
	}

	public void setPopupNormal(){
		btnSc = gameObject.GetComponent("UIButton") as UIButton;
		EventDelegate.Set(btnSc.onClick, OnClickNextAction);
	}

	void OnClickNextAction()
	{
		LevelsSc = Levels.GetComponent("Levels") as Levels;
		LevelsSc.nextAction();
	}
	
	void OnClickCloseStartHo()
	{
		LevelsSc = Levels.GetComponent("Levels") as Levels;
		LevelsSc.closePopupStartHo();
	}
	
	void OnClickCloseEndHo()
	{
		LevelsSc = Levels.GetComponent("Levels") as Levels;
		LevelsSc.closePopupEndHo();
	}
	
	void OnClickCloseStartGame()
	{
		LevelsSc = Levels.GetComponent("Levels") as Levels;
		LevelsSc.closePopupStartGame();
	}
	
	void OnClickCloseEndGame()
	{
		LevelsSc = Levels.GetComponent("Levels") as Levels;
		LevelsSc.closePopupEndGame();
	}
}
