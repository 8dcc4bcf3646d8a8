/*
 * Advances the level sequence through Levels.nextAction when clicked. In debug builds it also
 * advances on every frame that three touches are held.
 */
using UnityEngine;

public class BtnNext : MonoBehaviour {
 
	public GameObject Levels;
	Levels LevelsSc;

    public void OnClick()
    {
		LevelsSc = Levels.GetComponent("Levels") as Levels;
		LevelsSc.nextAction();
    }

    void Update()
    {
        if (Debug.isDebugBuild && Input.touchCount == 3)
        {
            //REGIE NEXT
			LevelsSc = Levels.GetComponent("Levels") as Levels;
			LevelsSc.nextAction();
        }
    }

}
