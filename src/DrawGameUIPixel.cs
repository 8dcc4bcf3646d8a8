/*
 * Sets up the drawing screen's UI for the current screen kind and hands the finished drawing on.
 * Awake hides the drawing plane, then SelectUI turns off the other UI root, takes the static
 * instance from the active one, and moves both planes under that layout's anchors.
 * SelectScrollRect shows one button list at a time in the shared scroll view. CompleteDraw marks
 * the drawing number as done, then passes DdDrawingPixel.instance.lTexture to HuazuoManage after
 * the frame ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DrawGameUIPixel : MonoBehaviour
{

	public static DrawGameUIPixel instance;
	
	public RectTransform burshButtons;
	public RectTransform colorButtons;
	public RectTransform lineTextureButtons;
	
	public ScrollRect scrollRect;
	
	public Transform PlaneReference;
	public Transform PlaneDraw;

	void Awake()
	{
        PlaneDraw.gameObject.SetActive(false);
		SelectUI();
	}
	
	void Start()
	{
		// Preselects the button at index 1 in the color list.
		colorButtons.GetComponent<BtnListAction>().SetDefaultBtn(1);
	}
	
	void Update()
	{
    }
	
	/// <summary>
	/// 0 shows brushes, 1 colors, 2 line textures; any other id changes nothing.
	/// </summary>
	public void SelectScrollRect(int id)
	{
		switch(id)
		{
			case 0:
				burshButtons.gameObject.SetActive(true);
				colorButtons.gameObject.SetActive(false);
				lineTextureButtons.gameObject.SetActive(false);
				scrollRect.content = burshButtons;
			break;
			case 1:
				burshButtons.gameObject.SetActive(false);
				colorButtons.gameObject.SetActive(true);
				lineTextureButtons.gameObject.SetActive(false);
				scrollRect.content = colorButtons;
			break;
			case 2:
				burshButtons.gameObject.SetActive(false);
				colorButtons.gameObject.SetActive(false);
				lineTextureButtons.gameObject.SetActive(true);
				scrollRect.content = lineTextureButtons;
			break;
		}
	}
	
	public void SelectUI()
	{
		if(GameManager.screenKind == ScreenKind.Normal)
		{
			if(GameObject.Find("UIPad"))
			{
				GameObject.Find("UIPad").SetActive(false);
			}
			// The instance comes from the object named UI, which need not be this component.
			instance = GameObject.Find("UI").GetComponent<DrawGameUIPixel>();
			PlaneReference.parent = GameObject.Find("PlanePos/Normel/ReferencePos").transform;
			PlaneDraw.parent = GameObject.Find("PlanePos/Normel/DrawPos").transform;
		}
		else if(GameManager.screenKind == ScreenKind.Pading)
		{
			if(GameObject.Find("UI"))
			{
				GameObject.Find("UI").SetActive(false);
			}
			instance = GameObject.Find("UIPad").GetComponent<DrawGameUIPixel>();
			PlaneReference.parent = GameObject.Find("PlanePos/Pad/ReferencePos").transform;
			PlaneDraw.parent = GameObject.Find("PlanePos/Pad/DrawPos").transform;
		}
		
		// Setting parent keeps the world position, so the local transforms are reset to snap each
		// plane exactly onto its anchor.
		PlaneReference.localPosition = Vector3.zero;
		PlaneReference.localRotation = Quaternion.identity;
		PlaneReference.localScale = Vector3.one;

		PlaneDraw.localPosition = Vector3.zero;
		PlaneDraw.localRotation = Quaternion.identity;
		PlaneDraw.localScale = Vector3.one;
	}
	
	public void ReadScenes(string name)
	{
        RPGPoolManager.Instance.BackHuazuozhanshiqu();
	}

	public void BackCurrentScene()
	{
		// A reload is ignored while the guide audio is still playing.
		if(GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying)
		{return;}
        Application.LoadLevel(Application.loadedLevelName);
	}
	
	public void CompleteDraw()
	{
		// 保存涂色图片名
		PlayerPrefs.SetString(MiniGameRunner.drawNumber + string.Empty,"true");
		StartCoroutine(ShootScreenIE());
	}
	
	private IEnumerator ShootScreenIE()
	{
		// Waits until the frame has finished rendering before the texture is handed over.
		yield return new WaitForEndOfFrame();
        HuazuoManage.Instance.ChangeScne(DdDrawingPixel.instance.lTexture, null, UIhuozuozhanshiqu.ETagType.xiangsuhua);
	}
}
