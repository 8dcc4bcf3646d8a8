/*
 * Names action kinds; values follow declaration order from zero.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ActionName
{
	Narrator,
	Dial,
	HO,
	Game,
	Next_Level,
	Popup,
	Empty,
	ObjectAction,
	TheEnd,
	FreemiumEnd,
	NextAction,
}
