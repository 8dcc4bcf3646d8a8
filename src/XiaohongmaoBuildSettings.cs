/*
 * Build flags read from the main camera's component: each language bool decides whether that
 * language button appears, with French on by default.
 */
using UnityEngine;

public class XiaohongmaoBuildSettings : MonoBehaviour {

	public bool Anglais =  false;
	public bool Allemand = false; 
	public bool Italien =  false; 
	public bool Espagnol = false; 
	public bool Chinese =  false; 
	public bool Francais =  true;
	
	public bool freemiumVersion = false;
	public bool ASE = false; 
	
	public string ASE_Code = "ASE_CODE_PLACEHOLDER";

}
