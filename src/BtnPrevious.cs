/*
 * Steps the level sequence back through Levels.prevAction when clicked.
 */
using UnityEngine;

public class BtnPrevious : MonoBehaviour {
    public GameObject Levels;
	Levels LevelsSc;
    bool pressed = false;

    public void OnClick()
    {
		LevelsSc = Levels.GetComponent("Levels") as Levels;
		LevelsSc.prevAction();
    }
}
