/*
 * Holds inspector-set references for the Ho panel: difficulty bars, hint and replay buttons, found
 * and to-find colors and sprite names, and particle effects.
 */
using UnityEngine;

public class HoPanel : MonoBehaviour {
	public GameObject EasyBar;
	public GameObject NormalBar;
	public GameObject HardBar;
	public GameObject HoBarBG;
	public GameObject HintBtn;
	public GameObject ReplayBtn;
    public Color TxtHoToFind;
    public Color TxtHoFind;
    public Color SpriteHoFind;
    public string SpriteBtnHoToFind;
    public string SpriteBtnHoFind;
	public GameObject ParticleEffect;
	public GameObject ParticleHintEffect;
}
