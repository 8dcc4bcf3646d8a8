using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 618,612

public class LangueManager : MonoBehaviour 
{
	public GameObject LanguagePanel;//Panel de fond

	//Bumper de langue associer aux boutons, afin de définir la langue choisi par l'utilisateur
	public GameObject EnglishButton;
	public GameObject FrenchButton;
	public GameObject ItlalianButton;
	public GameObject GermanButton;
	public GameObject SpanishButton;
	public GameObject ChineseButton;

	private XiaohongmaoBuildSettings BuildSettingsSc;
	
	public int PanelSizeH = 170;//Taille hauteur du panel de sélection de langue
	public int PanelSizeW = 170;//Taille largeur du panel de sélection de langue
	public int ButtonSize = 120;//Taille largeur du bouton
	public int PosStep = 125;//Ecatement en X de chaque bumpers de boutons
	public int PosAjuste = 50;//Ajustement du centrage des boutons langue et du panel

	private int langueDispo = 0;

	private List<GameObject> Buttons;

	/// <summary>
	/// Requires XiaohongmaoBuildSettings on Camera.main. Buttons are collected in a fixed order,
	/// English, French, Italian, German, Spanish, Chinese, which becomes their left-to-right order.
	/// </summary>
	void Awake ()
	{
		BuildSettingsSc = Camera.main.GetComponent<XiaohongmaoBuildSettings>();

		Buttons = new List<GameObject>();

		//Analyse des langues disponible par version, et attribuation en fond de scène de celles-ci
		if(BuildSettingsSc.Anglais)
		{
			EnglishButton.SetActive(true);
			langueDispo ++;
			Buttons.Add(EnglishButton);
		}
		else{
			EnglishButton.SetActive(false);
		}

		if(BuildSettingsSc.Francais)
		{
			FrenchButton.SetActive(true);
			langueDispo ++;
			Buttons.Add(FrenchButton);
		}
		else{
			FrenchButton.SetActive(false);
		}

		if(BuildSettingsSc.Italien)
		{
			ItlalianButton.SetActive(true);
			langueDispo ++;
			Buttons.Add(ItlalianButton);
		}
		else{
			ItlalianButton.SetActive(false);
		}

		if(BuildSettingsSc.Allemand)
		{
			GermanButton.SetActive(true);
			langueDispo ++;
			Buttons.Add(GermanButton);
		}
		else{
			GermanButton.SetActive(false);
		}

		if(BuildSettingsSc.Espagnol)
		{
			SpanishButton.SetActive(true);
			langueDispo ++;
			Buttons.Add(SpanishButton);
		}
		else{
			SpanishButton.SetActive(false);
		}

		if(BuildSettingsSc.Chinese)
		{
			ChineseButton.SetActive(true);
			langueDispo ++;
			Buttons.Add(ChineseButton);
		}
		else{
			ChineseButton.SetActive(false);
		}

		//Repositionnement des boutons bumper en fonction du nombre de langue disponible pour la version actu
		if(langueDispo <= 1)
		{
			GetComponent<BoxCollider>().enabled = false;
		}else{
			//calcul la taille du panel et de la largeur
			int PanelSizeWTmp =ButtonSize * langueDispo + (PanelSizeW - ButtonSize) + PosAjuste / 2;

			LanguagePanel.GetComponent<UISprite>().SetDimensions(PanelSizeWTmp, PanelSizeH);

			//Reposition du 1er bouton
			int PositionTemp = - PanelSizeWTmp / 2 + ButtonSize/2 + PosAjuste;

			//Ajustement en position de chaque bouton en fonction du pas -> PosStep

			for (var i = 0; i <Buttons.Count; i++) 
			{				
				// Only x is computed. y and z are reset to 0.
				Buttons[i].transform.localPosition = new Vector3(PositionTemp + PosStep * i, 0, 0);
			}
		}
	}
}
