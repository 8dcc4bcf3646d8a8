/*
 * Pauses the running scenario while the player chooses between drawing and dancing, and passes the
 * choice back through the shared scenario variables. When the scenario sets "[choose]" to 1,
 * Update disables the ScenarioPlayer and plays the "Choose" animation forward once. When other
 * code raises TapDrawing or TapDancing, Update writes "[toplay]" (0 for drawing, 1 for dancing),
 * clears "[choose]" and starts Pause. Pause plays the animation backward, resets the flags and
 * re-enables the scenario.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Beldero.Utils;
public class ChooseScriptMini : MonoBehaviour
{
    const string VarToDance = "[toplay]";
	const string VarChoose = "[choose]";
	
	public static bool TapDrawing = false;
	public static bool TapDancing = false;

	/// <summary>
	/// Makes the forward "Choose" animation start only once per request; Pause sets it back after
	/// the backward play.
	/// </summary>
	private bool ButtonOff = true;

	GameObject Buttons;
	GameObject ScenROOT;
	float myTime = 0;

	ScenarioPlayer scene_scenar;

	/// <summary>
	/// A variable that is missing reads as 0, and a stored value that is not numeric makes
	/// Convert.ToInt32 throw.
	/// </summary>
	int GetValue(string NameVar)
	{
		if (!ScenarioPlayer.global_vars.ContainsKey(NameVar))
			return 0;
	
		int value = Convert.ToInt32(ScenarioPlayer.global_vars[NameVar]);
		
		return value;
		 
	}

	void SetValue(string NameVar, int VarValue)
	{
		ScenarioPlayer.global_vars[NameVar] = Convert.ToString(VarValue);
	}

    void Start()
    {
		Buttons = GameObject.Find("AnimDrawGUI_New");
		ScenROOT = GameObject.Find("ScenROOT");
		
		// The tap flags are static, so they are reset here to keep taps from an earlier instance
		// from carrying over.
		TapDrawing = false;
		TapDancing = false;
		
		SetValue(VarChoose, 0);
		SetValue(VarToDance, 0);
		
	}
	
	IEnumerator Pause()
	{
		
		yield return new WaitForSeconds(0.5f);
		ScenarioUtils.PlayWithSound(Buttons, "Choose", -1);
		ButtonOff = true;
		yield return new WaitForSeconds(0.05f);
		TapDancing = false;
		TapDrawing = false;

		var scene_scenar = SceneObjects.FirstComponent<ScenarioPlayer>(false, true);
		
		
		scene_scenar.enabled = true;
	
	}

    void Update()
    {

		
		myTime += Time.deltaTime;

		if(GetValue(VarChoose) == 1)
		{


	
		scene_scenar = SceneObjects.FirstComponent<ScenarioPlayer>(false, true);
	
			scene_scenar.enabled = false;

			if(ButtonOff)
			{

			ScenarioUtils.PlayWithSound(Buttons, "Choose", 1);

			ButtonOff = false;

			}


		if(TapDrawing)
			{

				TapDrawing = false;
				TapDancing = false;
				
				SetValue(VarToDance, 0);
				// Clearing "[choose]" before Pause starts keeps Update from re-entering this
				// branch and disabling the scenario again during the half-second wait.
				SetValue(VarChoose, 0);
					
					StartCoroutine(Pause());

				
			}
			if(TapDancing)
			{
							
				TapDrawing = false;
				TapDancing = false;
				
				SetValue(VarToDance, 1);
				SetValue(VarChoose, 0);
					

					StartCoroutine(Pause());
					
				

			}
		}
		

    }

}
