/*
 * Runs the drawing screen's UI: Awake picks one of up to four DrawGameUI objects (normal, pad, and
 * their appreciation variants) from the static freeDrawKind, makes it the static instance and
 * hides the rest. Start registers the brush and eraser sliders with DdDrawing and, in appreciation
 * modes, starts a fade-in that replays the drawing. Button handlers then move panels between the
 * drawing, editing and publishing states. Finishing casts rays to measure the FreeDrawEdit-tagged
 * surface, turns that into a screen rectangle, and the Jietu coroutine reads those pixels. The
 * result either goes into a HuazuoManage scene change or is kept for publishing and saved as a
 * PNG. The static findUIKey is set back to true before leaving the scene so the next load runs the
 * selection again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DrawGameUI : MonoBehaviour
{
    //Instance
    public static DrawGameUI instance;

    //InspectorParameter
    public RectTransform burshButtons;
    public RectTransform colorButtons;
    public RectTransform stampButtons;
    public ScrollRect scrollRect;
    public Slider burshSize;
    public Slider eraserSize;
    public GameObject sidebar;
    public RectTransform drawCavas;
    public Button BtnOpenAndClose;
    public Button returnButton;
    public GameObject ownColor;
    public GameObject[] frames;
    public GameObject huakuang;
    public GameObject fabu;
    public GameObject makeCavas;
    public RectTransform penColor;
    public GameObject trueEdiUI;
    public GameObject stickerPanel;
    public GameObject biankuangPanel;
    public GameObject ediUI;
    public GameObject fabujiemian;
    public GameObject bianjijiemian;
    public GameObject fakeButtons;
    public Material testFinish;
    public GameObject tesrImage;
    public GameObject shootRect;
    public bool fabuing;
    /// <summary>
    /// Read in Awake to choose which of the four UI objects stays active.
    /// BtnAppreciateReturnOnClick sets it back to Normal or Pading before returning to the main
    /// scene.
    /// </summary>
    public static FreeDrawKind freeDrawKind = FreeDrawKind.Normal;
    public enum FreeDrawKind
    {
        Normal,
        Pading,
        Appreciate,
        AppreciatePad,
    }
    /// <summary>
    /// Set by SelectFrame. Jietu writes it into DrawCourse as "Frame,&lt;id&gt;" when a drawing is
    /// finished for publishing.
    /// </summary>
    private int frameId;
    /// <summary>
    /// Static, so it keeps its value across scene loads. The first Awake that sees it true clears
    /// it and does the UI selection. The scene-leaving handlers and Jietu set it true again so the
    /// next load selects anew.
    /// </summary>
    public static bool findUIKey = true;
    public GameObject imgWatermark;
    /// <summary>
    /// Lets BtnPublishiReturnOnClick change scene only once for this object, even if the button is
    /// pressed repeatedly.
    /// </summary>
    public bool publishReturnBtnOnlyClick = true;

    //PrivateParameter
    private List<DrawGameUI> dguKind = new List<DrawGameUI>();

    //Function
    void Awake()
    {
        // Built from the current year, month, day, hour, minute and second, appended as plain
        // numbers with no separators or padding. DrawingLocalSave appends it to the saved file
        // name.
        localDrawingID = "" + System.DateTime.Now.Year + System.DateTime.Now.Month + System.DateTime.Now.Day + System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second;
        print(localDrawingID);
        // Only the first Awake after findUIKey was set true does the selection, and never while
        // publishing. Any other Awake just makes its own object the instance.
        if (!fabuing && findUIKey)
        {
            findUIKey = false;
            if (GameObject.Find("UI") != null)
                dguKind.Add(GameObject.Find("UI").GetComponent<DrawGameUI>());
            if (GameObject.Find("PadUI"))
                dguKind.Add(GameObject.Find("PadUI").GetComponent<DrawGameUI>());
            if (GameObject.Find("UIAppreciate"))
                dguKind.Add(GameObject.Find("UIAppreciate").GetComponent<DrawGameUI>());
            if (GameObject.Find("UIAppreciatePad"))
                dguKind.Add(GameObject.Find("UIAppreciatePad").GetComponent<DrawGameUI>());
            // Each mode maps to a fixed dguKind index: Normal 0, Pading 1, Appreciate 2,
            // AppreciatePad 3.
            if (freeDrawKind == FreeDrawKind.Normal)//普通划画作
            {
                FindDgu(0);
            }
            else if (freeDrawKind == FreeDrawKind.Pading)//Pad划画作
            {
                FindDgu(1);
            }
            else if (freeDrawKind == FreeDrawKind.Appreciate)//普通划画作欣赏页面
            {
                FindDgu(2);
                // In appreciation mode, turns off every direct child of the persistent
                // DontDestroyObj whose name contains "Camera".
                foreach (Transform item in GameObject.Find("DontDestroyObj").transform)
                {
                    if (item.name.Contains("Camera"))
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
            else if (freeDrawKind == FreeDrawKind.AppreciatePad)//Pad划画作欣赏页面
            {
                FindDgu(3);
                foreach (Transform item in GameObject.Find("DontDestroyObj").transform)
                {
                    if (item.name.Contains("Camera"))
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            instance = this;
        }
    }

    /// <summary>
    /// Loops over exactly four entries, deactivating each one and then reactivating the entry whose
    /// index equals id and storing it as instance. For example, id 2 leaves entries 0, 1 and 3
    /// inactive and entry 2 active as the instance. This can deactivate the very object running
    /// Awake if it is not the chosen one.
    /// </summary>
    private void FindDgu(int id)
    {
        for (int i = 0; i < 4; i++)
        {
            dguKind[i].gameObject.SetActive(false);
            if (i == id)
            {
                dguKind[i].gameObject.SetActive(true);
                instance = dguKind[i];
            }
        }
    }

    /// <summary>
    /// The pencil list is only forced for the NotArtGame scene type. The sliders are handed to
    /// DdDrawing on every start, so DdDrawing reads sizes from whichever UI was selected.
    /// </summary>
    void Start()
    {
        if (DdDrawing.instance.scenceType == ScenceType.NotArtGame)
        {
            ChangePen("pencil");
        }
        DdDrawing.instance.sliderBrush = burshSize;
        DdDrawing.instance.sliderEraser = eraserSize;
        if (freeDrawKind == FreeDrawKind.Appreciate || freeDrawKind == FreeDrawKind.AppreciatePad)
        {
            StartCoroutine(AppreciateIE());
        }
    }
    
    public static string localDrawingID;

    void Update()
    {

    }

    /// <summary>
    /// 选择滚动菜单
    /// </summary>
    /// <param name="id"></param>
    public void SelectScrollRect(int id)
    {
        scrollRect.gameObject.SetActive(true);
        ownColor.SetActive(false);
        stickerPanel.SetActive(false);
        switch (id)
        {
            case 0:
                burshButtons.gameObject.SetActive(true);
                // Toggles the colour list's parent rather than the list itself, while content
                // still points at colorButtons, so the parent holds whatever wraps the colour
                // buttons.
                colorButtons.parent.gameObject.SetActive(false);
                stampButtons.gameObject.SetActive(false);
                if (freeDrawKind != FreeDrawKind.Appreciate && freeDrawKind != FreeDrawKind.AppreciatePad)
                {
                    burshSize.gameObject.SetActive(true);
                }
                drawCavas.gameObject.SetActive(false);

                scrollRect.content = burshButtons;
                break;
            case 1:
                burshButtons.gameObject.SetActive(false);
                colorButtons.parent.gameObject.SetActive(true);
                stampButtons.gameObject.SetActive(false);
                if (freeDrawKind != FreeDrawKind.Appreciate && freeDrawKind != FreeDrawKind.AppreciatePad)
                {
                    burshSize.gameObject.SetActive(true);
                }
                drawCavas.gameObject.SetActive(false);
                scrollRect.content = colorButtons;
                break;
            case 2:
                burshButtons.gameObject.SetActive(false);
                colorButtons.parent.gameObject.SetActive(false);
                stampButtons.gameObject.SetActive(true);
                burshSize.gameObject.SetActive(false);
                drawCavas.gameObject.SetActive(false);

                scrollRect.content = stampButtons;
                break;
            case 3:
                // Sticker editing hides the drawing controls and the frame panel, shows the
                // sticker Panel and LR children but not Interface, and moves the edit screen's
                // selection marker to tiezhi.
                sidebar.gameObject.SetActive(false);
                returnButton.gameObject.SetActive(false);
                burshSize.gameObject.SetActive(false);
                scrollRect.gameObject.SetActive(false);
                huakuang.SetActive(false);
                stickerPanel.SetActive(true);
                stickerPanel.transform.Find("Panel").gameObject.SetActive(true);
                stickerPanel.transform.Find("LR").gameObject.SetActive(true);
                stickerPanel.transform.Find("Interface").gameObject.SetActive(false);
                bianjijiemian.transform.Find("tiezhi/Select").gameObject.SetActive(true);
                bianjijiemian.transform.Find("biankuang/Select").gameObject.SetActive(false);
                break;
            case 4:
                if (freeDrawKind != FreeDrawKind.Appreciate && freeDrawKind != FreeDrawKind.AppreciatePad)
                {
                    burshSize.gameObject.SetActive(true);
                }
                scrollRect.gameObject.SetActive(false);
                break;
            case 5:
                drawCavas.gameObject.SetActive(true);
                burshButtons.gameObject.SetActive(false);
                colorButtons.parent.gameObject.SetActive(false);
                stampButtons.gameObject.SetActive(false);
                burshSize.gameObject.SetActive(false);
                scrollRect.content = drawCavas;
                break;
        }
    }
    /// <summary>
    /// 画自画的界面完成
    /// </summary>
    public void DrawCavasFinish()
    {
        drawCavas.gameObject.SetActive(false);
        sidebar.gameObject.SetActive(true);
        returnButton.gameObject.SetActive(true);
        if (freeDrawKind != FreeDrawKind.Appreciate && freeDrawKind != FreeDrawKind.AppreciatePad)
        {
            burshSize.gameObject.SetActive(true);
        }

        scrollRect.gameObject.SetActive(true);
    }
    public void OpenOwnColor()
    {
        drawCavas.gameObject.SetActive(false);
        ownColor.SetActive(true);
    }
    /// <summary>
    /// Like DrawCavasFinish, but shows the brush slider in every mode and resets the player's draw
    /// state to 0 through PlayerInputController.
    /// </summary>
    public void StickerFinish()
    {
        drawCavas.gameObject.SetActive(false);
        sidebar.gameObject.SetActive(true);
        returnButton.gameObject.SetActive(true);
        burshSize.gameObject.SetActive(true);
        scrollRect.gameObject.SetActive(true);
        PlayerInputController.instance.SetPlayerDrawState(0);
    }
    /// <summary>
    /// Hides the current pen list and closes its buttons before swapping, so the old list is left
    /// inactive. Then it makes the named list the scroll content and shows it. A name other than
    /// pencil, crayon or markPen leaves the old content in place but hidden. In every case colour 0
    /// is set and button 1 of the current list becomes the default.
    /// </summary>
    public void ChangePen(string name)
    {
        ScrollRect scroll = sidebar.transform.Find("penList/Scroll View").GetComponent<ScrollRect>();
        RectTransform pencil = scroll.transform.Find("Viewport/pencil").GetComponent<RectTransform>();
        RectTransform crayon = scroll.transform.Find("Viewport/crayon").GetComponent<RectTransform>();
        RectTransform markPen = scroll.transform.Find("Viewport/markPen").GetComponent<RectTransform>();

        scroll.content.gameObject.SetActive(false);
        scroll.content.GetComponentInChildren<BtnListAction>().CloseAllBtn();

        if (name.Equals("pencil"))
        {
            scroll.content = pencil;
            pencil.gameObject.SetActive(true);
        }
        else if (name.Equals("crayon"))
        {
            scroll.content = crayon;
            crayon.gameObject.SetActive(true); 
        }
        else if (name.Equals("markPen"))
        {
            scroll.content = markPen;
            markPen.gameObject.SetActive(true);
        }
        DdDrawing.instance.SetColor(0);
        scroll.content.GetComponentInChildren<BtnListAction>().SetDefaultBtn(1);
    }

    /// <summary>
    /// BtnChangeDrawKindOnClick
    /// </summary>
    /// <param name="drawCourse"></param>
    public void BtnChangeDrawKindOnClick(bool drawCourse)
    {
        #region 画画轨迹回放
        // When recording, the previous DrawCourse entry gets a trailing newline first, so each
        // recorded step ends its own line before "ChangeDrawKind," is added.
        if (drawCourse)
        {
            #region 
            if (DdDrawing.instance.DrawCourse.Count > 0)
            {
                DdDrawing.instance.DrawCourse[DdDrawing.instance.DrawCourse.Count - 1] += "\n";
            }
            DdDrawing.instance.DrawCourse.Add("ChangeDrawKind,");
            #endregion
        }
        #endregion
        if (PlayerInputController.instance.CurrSketchapadDraw == DdDrawing.instance.allSketchpad[0])//Off
        {
            // The canvas sketchpad is shown only when it exists and the application has webcam
            // authorization.
            if (DdDrawing.instance.cavasSketchpad != null && Application.HasUserAuthorization(UserAuthorization.WebCam))
            {
                DdDrawing.instance.cavasSketchpad.gameObject.SetActive(true);
            }
            PlayerInputController.instance.CurrSketchapadDraw = DdDrawing.instance.allSketchpad[1];
            sidebar.transform.Find("Brush/BtnChangeDrawKind/On").gameObject.SetActive(true);
            sidebar.transform.Find("Brush/BtnChangeDrawKind/Off").gameObject.SetActive(false);
            // Reports the switch by calling umengEvent on the current Android activity with an
            // event name. The other branch does the same with a different name.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("umengEvent", "Xiangao");
        }
        else//On
        {
            if (DdDrawing.instance.cavasSketchpad != null)
            {
                DdDrawing.instance.cavasSketchpad.gameObject.SetActive(false);
            }
            PlayerInputController.instance.CurrSketchapadDraw = DdDrawing.instance.allSketchpad[0];
            sidebar.transform.Find("Brush/BtnChangeDrawKind/On").gameObject.SetActive(false);
            sidebar.transform.Find("Brush/BtnChangeDrawKind/Off").gameObject.SetActive(true);
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("umengEvent", "Tuse");
        }
    }

    //----------------------------------------------------------------
    public void ReadScenes(string name)//读写场景
    {
        if (GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying) return;
        RPGPoolManager.Instance.BackHuazuozhanshiqu();
    }

    /// <summary>
    /// Shows or hides this object's ReturnAttention child, ignoring the click while the YindaoAudio
    /// source plays.
    /// </summary>
    public void OpenAndCloseReturnAttention(bool open)
    {
        if (GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying) return;
        GameObject attention = transform.Find("ReturnAttention").gameObject;
        attention.SetActive(open);
    }

    public void ReadScenesString()//读写场景
    {
        DdDrawing.instance.DrawFinish();
    }

    /// <summary>
    /// 画画完成
    /// </summary>
    public void DrawFinish()
    {
        drawCavas.gameObject.SetActive(false);
        sidebar.gameObject.SetActive(false);
        returnButton.gameObject.SetActive(false);
        burshSize.gameObject.SetActive(false);
        scrollRect.gameObject.SetActive(false);
        trueEdiUI.SetActive(true);
        fabujiemian.SetActive(true);
    }


    /// <summary>
    /// Opens the edit screen with neither the tiezhi nor the biankuang selection marker shown.
    /// </summary>
    public void EdiButton()
    {
        fabujiemian.SetActive(false);
        bianjijiemian.SetActive(true);
        bianjijiemian.transform.Find("tiezhi/Select").gameObject.SetActive(false);
        bianjijiemian.transform.Find("biankuang/Select").gameObject.SetActive(false);
    }
    public void EdiReturn()
    {
        fabujiemian.SetActive(true);
        bianjijiemian.SetActive(false);
        huakuang.SetActive(false);
        stickerPanel.SetActive(false);
    }
    /// <summary>
    /// Shows the frame panel instead of stickers and moves the selection marker to biankuang.
    /// </summary>
    public void ChoiceFrame()
    {
        stickerPanel.SetActive(false);
        huakuang.SetActive(true);
        bianjijiemian.transform.Find("tiezhi/Select").gameObject.SetActive(false);
        bianjijiemian.transform.Find("biankuang/Select").gameObject.SetActive(true);
        
        
    }
    /// <summary>
    /// Keeps only frames[num] active. A num outside the array hides every frame but is still stored
    /// in frameId. The reported event name is the number followed by "Frame", so 2 gives "2Frame".
    /// </summary>
    public void SelectFrame(int num)
    {
        frameId = num;
        for (int x = 0; x < frames.Length; x++)
        {
            frames[x].SetActive(false);
            if (x == num)
            {
                frames[x].SetActive(true);
            }
        }
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "" + num + "Frame");
    }

    /// <summary>
    /// 打开发布带奖励的相葫
    /// </summary>
    /// <param name="open"></param>
    public void Publish(bool open)
    {
        fabu.SetActive(open);
        fabu.GetComponent<UIPublish>().ShowPublish(0);
    }
    /// <summary>
    /// 一键从区域选择出需要截取的区域
    /// </summary>
    public void AllFreeDrawFinish(bool freeDrawFinish)
    {
        float orthographicSize = 5;
        float maxWidth = orthographicSize * Screen.width / Screen.height;
        Vector3 tempOrigin = new Vector3(0, 0, -10);
        Vector2 leftMax, rightMax, upMax, downMax, leftScreen, rightScreen, upScreen, downScreen;
        leftMax = rightMax = upMax = downMax = leftScreen = rightScreen = upScreen = downScreen = tempOrigin;
        // Vector2 positions become Vector3 with z = 0, so the stepping rays start at z 0 rather
        // than the -10 of this first ray.
        Ray rayOrigin = new Ray(tempOrigin, new Vector3(0, 0, 100));
        Debug.DrawRay(tempOrigin, new Vector3(0, 0, 100), Color.green);
        RaycastHit hit;
        if (Physics.Raycast(rayOrigin,out hit))
        {
            if (hit.collider.CompareTag("FreeDrawEdit"))
            {
                // For example, if the surface spans x from -3 to 3, the left walk succeeds for 60
                // steps down to -3.00 and stops at -3.05, leaving leftScreen at the hit point for
                // x = -3.00.
                for (int i = 0; i < 1000; i++)
                {
                    Vector2 left = new Vector2(leftMax.x-0.05f, leftMax.y);
                    Ray tempRayOrigin = new Ray(left, new Vector3(0, 0, 100));

                    RaycastHit tempHit;

                    if (Physics.Raycast(tempRayOrigin, out tempHit,1000) && tempHit.collider.CompareTag("FreeDrawEdit"))
                    {
                        leftMax = left;
                        leftScreen = Camera.main.WorldToScreenPoint(tempHit.point);
                    }
                    else
                    {
                        break;
                    }
                }
                for (int i = 0; i < 1000; i++)
                {
                    Vector2 right = new Vector2(rightMax.x+0.05f, rightMax.y);
                    Ray tempRayOrigin = new Ray(right, new Vector3(0, 0, 100));

                    RaycastHit tempHit;

                    if (Physics.Raycast(tempRayOrigin, out tempHit,1000) && tempHit.collider.CompareTag("FreeDrawEdit"))
                    {
                        rightMax = right;
                        rightScreen = Camera.main.WorldToScreenPoint(tempHit.point);
                    }
                    else
                    {
                        break;
                    }
                }
                for (int i = 0; i < 1000; i++)
                {
                    Vector2 down = new Vector2(downMax.x, downMax.y-0.05f);
                    Ray tempRayOrigin = new Ray(down, new Vector3(0, 0, 100));

                    RaycastHit tempHit;

                    if (Physics.Raycast(tempRayOrigin, out tempHit,1000) && tempHit.collider.CompareTag("FreeDrawEdit"))
                    {
                        downMax = down;
                        downScreen = Camera.main.WorldToScreenPoint(tempHit.point);
                    }
                    else
                    {
                        break;
                    }
                }
                for (int i = 0; i < 1000; i++)
                {
                    Vector2 up = new Vector2(upMax.x, upMax.y+0.05f);
                    Ray tempRayOrigin = new Ray(up, new Vector3(0, 0, 100));

                    RaycastHit tempHit;

                    if (Physics.Raycast(tempRayOrigin, out tempHit,1000) && tempHit.collider.CompareTag("FreeDrawEdit"))
                    {
                        upMax = up;
                        upScreen = Camera.main.WorldToScreenPoint(tempHit.point);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        // Screen space has its origin at the bottom left, matching ReadPixels. For example, left
        // 100, right 700, down 50 and up 650 give Rect(100, 50, 600, 600).
        Rect rect = new Rect(leftScreen.x, downScreen.y, rightScreen.x - leftScreen.x, upScreen.y - downScreen.y);
        StartCoroutine(Jietu(rect,freeDrawFinish)); 

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "Wancheng");
    }

    /// <summary>
    /// Hides the sidebar and sketchpad, then waits for the end of the frame so the rendered image
    /// is read without them. The width and height are truncated to int for the RGB24 textures.
    /// </summary>
    public IEnumerator Jietu(Rect rect,bool freeDrawFinish)
    {
        sidebar.SetActive(false);
        if (DdDrawing.instance.cavasSketchpad != null)
        {
            DdDrawing.instance.cavasSketchpad.gameObject.SetActive(false);
        }
        yield return new WaitForEndOfFrame();
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false /* mipmap */);
        print(rect);
        screenShot.ReadPixels(rect, 0, 0); 
        screenShot.Apply();
        // A second read one frame later fills waterScreenShot, which is stored separately as
        // HuazuoManage's watermark.
        yield return new WaitForEndOfFrame();
        Texture2D waterScreenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false /* mipmap */); 
        waterScreenShot.ReadPixels(rect, 0, 0); 
        waterScreenShot.Apply();
        testFinish.mainTexture = screenShot;
        tesrImage.SetActive(false);
        // Yielding a float waits one frame, so tesrImage is off for a frame and then on again.
        yield return Time.deltaTime;
        tesrImage.SetActive(true);
        // The plain finish resets findUIKey before handing the screenshot and the recorded drawing
        // course to HuazuoManage's scene change, tagged ziyouhua.
        if (!freeDrawFinish)
        {
            findUIKey = true;

            shootRect.SetActive(false);
            HuazuoManage.Instance.ChangeScne(screenShot, DdDrawing.instance.DrawCourseToString(), UIhuozuozhanshiqu.ETagType.ziyouhua);
        }
        else
        {
            // Adds the "Frame,<frameId>" entry only when the course is not empty and its last
            // entry does not already contain "Frame", so repeated finishes do not stack frame
            // records.
            if (DdDrawing.instance.DrawCourse.Count > 0 &&!DdDrawing.instance.DrawCourse[DdDrawing.instance.DrawCourse.Count-1].Contains("Frame"))
            {
                DdDrawing.instance.DrawCourse[DdDrawing.instance.DrawCourse.Count - 1] += "\n";
                DdDrawing.instance.DrawCourse.Add("Frame," + frameId);
            }
            // The drawing course, screenshot and watermark are stored on HuazuoManage before
            // Publish opens the panel that uses them.
            HuazuoManage.Instance.m_strTrank = DdDrawing.instance.DrawCourseToString();
            HuazuoManage.Instance.m_texture = screenShot;
            HuazuoManage.Instance.watermark = waterScreenShot;
            testFinish.mainTexture = HuazuoManage.Instance.m_texture;
            tesrImage.SetActive(false);
            yield return Time.deltaTime;
            tesrImage.SetActive(true);
            Publish(true);
            //发布本地记录
            DrawingLocalSave();
        }
    }

    /// <summary>
    /// 本地划画作保存
    /// </summary>
    public void DrawingLocalSave()
    {
        string path = Application.persistentDataPath;
        if (HuazuoManage.Instance.m_type == UIhuozuozhanshiqu.ETagType.jianbihua)
            path = path + "/LocalDrawing_jianbihua";
        else if (HuazuoManage.Instance.m_type == UIhuozuozhanshiqu.ETagType.ziyouhua)
            path = path + "/LocalDrawing_ziyouhua";
        else
            path = path + "/LocalDrawing_xiangsuhua";

        path = path + localDrawingID;
        byte[] bytes = HuazuoManage.Instance.m_texture.EncodeToPNG();
        File.WriteAllBytes(path + ".png", bytes);
    }

    /// <summary>
    /// The active state of the button's On child stands for the sidebar's state. When On is
    /// visible, SidebarOpen plays and Off is shown in its place, and the reverse otherwise.
    /// </summary>
    public void BtnOpenAndCloseOnClick()
    {
        GameObject On = BtnOpenAndClose.transform.Find("On").gameObject;
        GameObject Off = BtnOpenAndClose.transform.Find("Off").gameObject;
        if (On.activeSelf)
        {
            sidebar.GetComponent<Animation>().Play("SidebarOpen");
            On.SetActive(false);
            Off.SetActive(true);
        }
        else
        {
            sidebar.GetComponent<Animation>().Play("SidebarClose");
            On.SetActive(true);
            Off.SetActive(false);
        }
    }
    /// <summary>
    /// Moves the sticker layout group along world x by x, so a negative x moves it left.
    /// BiankuangPanelMove does the same for the frame panel.
    /// </summary>
    public void StickerPanelMove(float x)
    {
        stickerPanel.transform.Find("Panel/layoutGroup").position += Vector3.right * x;
    }
    public void BiankuangPanelMove(float x)
    {
        biankuangPanel.transform.Find("Panel/layoutGroup").position += Vector3.right * x;
    }
    public void MakeCavasOpen(bool open)
    {
        makeCavas.SetActive(open);
    }

    /// <summary>
    /// Ignored while the YindaoAudio source plays. Otherwise ifWish is cleared on every press, but
    /// the scene change to 1_main with the main UI path runs only on the first press.
    /// </summary>
    public void BtnPublishiReturnOnClick()
    {
        if (GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying)
            return;
        HuazuoManage.Instance.ifWish = null;
        if (publishReturnBtnOnlyClick)
        {
            publishReturnBtnOnlyClick = false;
            findUIKey = true;
            RPGPoolManager.Instance.m_strCurUI = "UI/UIMainScene"; 
            RPGPoolManager.Instance.ChangeScene("1_main", false);
        }
    }


    /// <summary>
    /// Hides the shadow under the persistent camera's detail UI if it exists, then returns to
    /// 1_main. Afterwards freeDrawKind is reset from GameManager.screenKind so the next drawing
    /// scene uses the normal or pad UI. Any other screen kind leaves it unchanged.
    /// </summary>
    public void BtnAppreciateReturnOnClick()
    {
        findUIKey = true;
        Transform shadow = GameObject.Find("DontDestroyObj").transform.Find("Camera1/UIhuazuoDetail(Clone)/shadow");
        if (shadow)
        {
            shadow.gameObject.SetActive(false);
        }
        RPGPoolManager.Instance.ChangeScene("1_main",false);
        if (GameManager.screenKind == ScreenKind.Normal)
        {
            freeDrawKind = FreeDrawKind.Normal;
        }
        else if (GameManager.screenKind == ScreenKind.Pading)
        {
            freeDrawKind = FreeDrawKind.Pading;
        }
    }

    /// <summary>
    /// Starts the shadow fully black and lowers its alpha by 0.01 each frame. That takes roughly
    /// 100 frames whatever the frame rate, and the loop ends once alpha reaches zero or below. It
    /// then hides the shadow, clears the page and starts DdDrawing's playback with PlayTest(0).
    /// </summary>
    public IEnumerator AppreciateIE()
    {
        GameObject shadow = transform.Find("shadow").gameObject;
        Image shadowImage = shadow.GetComponent<Image>();
        shadowImage.color = new Color(0,0,0,1);
        while (shadowImage.color.a > 0)
        {
            shadowImage.color = new Color(0, 0, 0, shadowImage.color.a - 0.01f);
            yield return Time.deltaTime; 
        }
        shadow.SetActive(false);
        DdDrawing.instance.PageClear();
        DdDrawing.instance.PlayTest(0);
    }

    /// <summary>
    /// Activates the object found under the name Yindao.
    /// </summary>
    public void YindaoOnClick()
    {
        gameObject.FindChild("Yindao").SetActive(true);
    }
}
