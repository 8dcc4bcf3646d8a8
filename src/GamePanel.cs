/*
 * Holds references to the game panel's hint and replay buttons.
 */
using UnityEngine;

public class GamePanel : MonoBehaviour {
	public GameObject HintBtn;
	public GameObject ReplayBtn;
}
