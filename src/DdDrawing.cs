/*
 * Implements a painting surface: strokes, stamps, region fills and an eraser are written pixel by
 * pixel into each Sketchpad's Sketchpad_T texture, at the point where a ray cast along +z from the
 * input position hits the sketchpad's collider, while stickers, frames and a tiled background are
 * scene objects. DrawStart seeds lastPos, and DoDraw or CreatStamp then step from lastPos toward
 * each new input point, so every stroke must begin with DrawStart. Each user action also opens a
 * text record in DrawCourse through DrawCourseStar and appends its points to it. PlayTest parses
 * those records and replays them one after another through coroutines that call PlayTest for the
 * next index. The brush texture, colour, eraser flag and printing flag are shared state:
 * SelectBursh, SetBursh, SetColor and SelectEraser change them, and every painting method reads
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.UI;

/// <summary>
/// Exposes itself through the static instance set in Awake, so other scripts reach the drawing
/// component without a reference; a second component of this type in the scene would replace it.
/// </summary>
public class DdDrawing : MonoBehaviour
{
    /// <summary>
    /// Spacing, in ray-origin units, between consecutive stamps placed by CreatStamp; a drag
    /// shorter than this since the last stamp places nothing.
    /// </summary>
    public float stampInterval = 1.0f;
    /// <summary>
    /// When true, the next CreatStamp call places a stamp even if the pointer has not moved
    /// stampInterval away; CreatStamp clears it after the first stamp, and nothing in this class
    /// sets it back.
    /// </summary>
    public bool stampFirst = true;
    /// <summary>
    /// Z position given to the next sticker; StickerFinish lowers it by 0.1 after each sticker and
    /// PageClear resets it to -1, so stickers get z values -1, -1.1, -1.2 and so on.
    /// </summary>
    public float nowPageDepth = -1;

    public ScenceType scenceType;
    public static DdDrawing instance;
    /// <summary>
    /// Index into allBrush of the texture SetBursh scales; it is also written into each Paint or
    /// Eraser record.
    /// </summary>
    public int currBrushID;
    public int currStickerID;
    public int currStampID;
    /// <summary>
    /// Scaled brush in use; its size sets the stroke step in DoDraw, the pixel block in NewDraw and
    /// Draw, and the quad in UVDraw.
    /// </summary>
    public Texture2D currBrush;
    public Color currColor;
    /// <summary>
    /// Colour used instead of currColor while printing is true; DrawStamp and Eraser overwrite it
    /// with the pixel they read.
    /// </summary>
    public Color printColor;

    /// <summary>
    /// Filled in Start with the MeshCollider of each child of this object, in child order; a child
    /// without one adds a null entry.
    /// </summary>
    public List<Collider> allSketchpadColliders;

    /// <summary>
    /// Sketchpads changed by Eraser and PageClear; PageClear needs at least two entries and makes
    /// index 1 the current drawing pad.
    /// </summary>
    public List<Sketchpad> allSketchpad = new List<Sketchpad>();


    /// <summary>
    /// 全部笔刷
    /// </summary>
    public Texture2D[] allBrush;
    /// <summary>
    /// 全部印章图标
    /// </summary>
    public Stamps[] stampIcon;
    /// <summary>
    /// 全部特殊画笔贴图
    /// </summary>
    public Texture2D[] allPrintTexture;
    /// <summary>
    /// 全部背景图
    /// </summary>
    public Sprite[] allCavas;

    /// <summary>
    /// 当前特殊贴图
    /// </summary>
    public Texture2D printTexture;

    /// <summary>
    /// 当前印章背景图
    /// </summary>
    public Texture2D stampBackground;
    /// <summary>
    /// 是否启用特殊笔刷印章
    /// </summary>
    public bool printing;


    public Sketchpad stampSketchpad;

    //拥有自定义背景画布属性
    public Sketchpad cavasSketchpad;

    /// <summary>
    /// 当前画布
    /// </summary>
    public Sprite cavasBackground;

    /// <summary>
    /// Receives the screenshot taken in ScreenShot as its main texture.
    /// </summary>
    public Material DrawEdiMaterial;

    /// <summary>
    /// 花朵，顶部优化模型
    /// </summary>
    public GameObject kila;

    /// <summary>
    /// 画笔宽度调节滑块
    /// </summary>
    public Slider sliderBrush;
    /// <summary>
    /// Its value sizes the brush whenever eraserOpen is true; sliderBrush is used otherwise.
    /// </summary>
    public Slider sliderEraser;

    /// <summary>
    /// Point the current stroke or stamp trail has reached; DrawStart sets it and DoDraw and
    /// CreatStamp advance it, so a stroke begun without DrawStart continues from wherever the
    /// previous one stopped.
    /// </summary>
    private Vector2 lastPos;

    /// <summary>
    /// 橡皮擦开启
    /// </summary>
    public bool eraserOpen;

    /// <summary>
    /// 画布宽度
    /// </summary>
    public int cameraWidth = 5;


    /// <summary>
    /// 记录花卉的绘制流程
    /// </summary>
    [HideInInspector]
    public List<string> DrawCourse;

    /// <summary>
    /// 由多个Canvas组成的大背景组
    /// </summary>
    public List<Image> allCavasObj;

    /// <summary>
    /// Template Image object cloned for each background tile by ScenesBackground(true).
    /// </summary>
    public GameObject cavasObj;

    /// <summary>
    /// When true, DoDraw builds quads for the UV canvas instead of painting into the sketchpad
    /// texture.
    /// </summary>
    public bool openUV;

    /// <summary>
    /// 着色器
    /// </summary>
    public Material UVdrawTest;
    /// <summary>
    /// Brush index kept by SelectBursh; SetColor reselects this brush, while SelectEraser changes
    /// only currBrushID, so the last painting brush survives a switch to the eraser.
    /// </summary>
    public int NowBrushId;
    /// <summary>
    /// 储存循环旋转的UVCanvas
    /// </summary>
    public List<CanvasRenderer> UVCanvas = new List<CanvasRenderer>();
    /// <summary>
    /// Vertices queued for the newest UV canvas, four per UVDraw call; DoDraw moves to a fresh
    /// canvas once it holds 50000, which is 12500 quads.
    /// </summary>
    private List<UIVertex> m_UIVertices = new List<UIVertex>();

    /// <summary>
    /// 自定义画布 相关参数
    /// </summary>
    public Vector2 padExcursion = Vector2.zero;
    /// <summary>
    /// Material put on cavasSketchpad when getMessage turns the camera background on.
    /// </summary>
    public Material customMaterial;
    /// <summary>
    /// Last reply passed to getMessage; only the exact string "true" enables the camera background.
    /// </summary>
    private static string isCameraOpen = "false";
    /// <summary>
    /// Whether the camera background toggle is on; CustomCavas flips it and getMessage clears it
    /// when the camera cannot be used.
    /// </summary>
    public bool recording = false;
    WebCamTexture tex;
    public GameObject ARcamera;

    /// <summary>
    /// 材质宽
    /// </summary>
    public int huabuWidth = 2048;
    /// <summary>
    /// 材质高
    /// </summary>
    public int huabuHeigh = 1024;

    /// <summary>
    /// Bounds that calculateAlphaValue clamps both transparency inputs to; MAX_ALPHA is also the 1
    /// in its blend formula.
    /// </summary>
    private float MIN_ALPHA = 0f;
    private float MAX_ALPHA = 1f;

    /// <summary>
    /// Sets the static instance before any Start runs, so Start methods of other components can
    /// already use DdDrawing.instance.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        #region 鉴赏模式
        // In the two appreciate modes the saved course string is loaded into DrawCourse first, so
        // PlayTest has records to replay.
        if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.Appreciate || DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.AppreciatePad)
        {
            Debug.Log(HuazuoManage.Instance.m_strTrank.Length);
            DrawCourseAnalysis(HuazuoManage.Instance.m_strTrank);           
        }
        #endregion

        #region 画图板模式
        // Single touch while painting; SelectSticker turns multi-touch on and StickerFinish turns
        // it off again.
        Input.multiTouchEnabled = false;
        // SetColor reads colour 0 from DrawGameUI's pen colour list and also builds the first
        // brush, so DrawGameUI.instance must already be set.
        SetColor(0);
        for (int i = 0; i < transform.childCount; i++)
        {
            allSketchpadColliders.Add(transform.GetChild(i).GetComponent<MeshCollider>());
        }
        // Selecting brush 0 explicitly also clears printing and stores 0 in NowBrushId.
        SelectBursh(0);

        if (scenceType == ScenceType.Appriciate)
        {
            DrawGameUI.instance.sidebar.transform.Find("Brush/BrushList").GetComponent<BtnListAction>().SetDefaultBtn(0);
        }
        #endregion
    }

    // Update is called once per frame
    void Update()
    {
        #region 鼠标抬起重置笔刷
        // The brush is rebuilt on every mouse release, so its size follows the slider value at the
        // moment the button goes up.
        if (Input.GetMouseButtonUp(0))
        {
            SetBursh();
        }
        #endregion

    }

    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
    }

    #region 涂画
    /// <summary>
    /// 涂画开始
    /// </summary>
    /// <param name="DrawPos"></param>
    public void DrawStart(Vector2 DrawPos)
    {
        // In AppreciatePad mode every input point, the stroke start included, is shifted by
        // padExcursion; DoDraw applies the same shift so the start and later points share one
        // coordinate space.
        lastPos = DrawPos;
        if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.AppreciatePad)
        {
            lastPos += padExcursion;
        }
    }

    /// <summary>
    /// 真正的涂画过程
    /// </summary>
    /// <param name="drawPos"></param>
    /// <param name="sketchpad"></param>
    /// <param name="drawCourse"></param>
    public void DoDraw(Vector2 drawPos, Sketchpad sketchpad, bool drawCourse)
    {
        if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.AppreciatePad)
        {
            drawPos += padExcursion;
        }

        // Live input (drawCourse false) appends the point as "x*y," with two decimals to the last
        // DrawCourse record, which DrawCourseStar must have opened; replay passes true so replayed
        // points are not recorded twice. Invariant formatting keeps the decimal separator a dot,
        // since a comma would split the value when PlayTest splits the record on commas.
        if (drawCourse == false)
        {
            DrawCourse[DrawCourse.Count - 1] = DrawCourse[DrawCourse.Count - 1] + Math.Round(drawPos.x, 2).ToString(CultureInfo.InvariantCulture)
                + "*" + Math.Round(drawPos.y, 2).ToString(CultureInfo.InvariantCulture) + ",";
        }
        // The gap from lastPos to drawPos is walked in steps no longer than currBrush.width *
        // 0.005, one brush dab per step, for at most 100 steps per call. Example: a 100-pixel
        // brush gives 0.5-unit steps, so a 2-unit jump takes four dabs.
        int trackCount = 100;
        while (trackCount-- > 0)
        {
            Vector2 v = (drawPos - lastPos);
            Vector2 currPos = lastPos + Vector2.ClampMagnitude(v, currBrush.width * 0.005f);

            if (openUV)
            {
                // Starts a new canvas before the current one's vertex list grows past 50000
                // entries.
                if (m_UIVertices.Count >= 50000)
                {
                    AddNewUVCanvas();
                }
                UVDraw(currPos);
            }
            else
            {
                #region 屏幕坐标射线射向模型
                // Casts from the stepped point along +z against the fixed layer mask; only a hit
                // yields texture coordinates, so points off the sketchpad paint nothing but still
                // advance lastPos.
                Ray lRay = new Ray(currPos, new Vector3(0, 0, 100));
                Debug.DrawRay(currPos, new Vector3(0, 0, 100), Color.green);
                RaycastHit lHit;
                if (Physics.Raycast(lRay, out lHit, 1000, -2147483648))
                {
                    // textureCoord is a 0..1 UV, available only from a MeshCollider hit, so it is
                    // scaled to pixels: UV (0.5, 0.25) on a 2048×1024 texture becomes pixel (1024,
                    // 256).
                    Vector2 textrueCoord = lHit.textureCoord;
                    textrueCoord.x = textrueCoord.x * sketchpad.Sketchpad_T.width;
                    textrueCoord.y = textrueCoord.y * sketchpad.Sketchpad_T.height;

                    NewDraw(textrueCoord, sketchpad);
                }
                #endregion
            }
            lastPos = currPos;

            //tips:备用方案1
            if (Vector2.Distance(drawPos, lastPos) < 0.05f)
            {
                // Apply uploads the dabs only once the walk ends within 0.05 of drawPos; if the
                // 100 steps run out first, this call uploads nothing and the next call resumes
                // from the lastPos reached.
                sketchpad.Sketchpad_T.Apply();
                break;
            }

        }
    }

    /// <summary>
    /// Clones the parent object of the newest UV canvas renderer, places the clone under the same
    /// parent at local z -1, and makes the clone's CanvasRenderer the target for later quads,
    /// starting with an empty vertex list. UVCanvas must hold at least one entry.
    /// </summary>
    private void AddNewUVCanvas()
    {
        GameObject go = Instantiate(UVCanvas[UVCanvas.Count - 1].transform.parent.gameObject);
        go.name = "Canvas";
        go.transform.parent = UVCanvas[UVCanvas.Count - 1].transform.parent.parent;
        go.transform.localPosition = new Vector3(0, 0, -1);
        UVCanvas.Add(go.GetComponentInChildren<CanvasRenderer>());
        m_UIVertices.Clear();
    }


    /// <summary>
    /// UV坐标转换并开始计算绘制点的颜色
    /// </summary>
    public void UVDraw(Vector2 movePos)
    {
        // The input position is scaled to canvas units with separate fixed factors for x and y.
        Vector2 _uv = new Vector2(movePos.x * 759f / 20f, movePos.y * 397f / 10f);

        UVCanvas[UVCanvas.Count - 1].SetMaterial(UVdrawTest, null);
        // Builds one quad centred on the point, currBrush-sized in canvas units, tinted currColor,
        // with UVs spanning the brush from (0,0) to (1,1); integer halving makes a 75-pixel brush
        // give a 74-unit quad.
        UIVertex left_top = new UIVertex();
        left_top.position = new Vector3(_uv.x - currBrush.width / 2, _uv.y + currBrush.height / 2, 0);
        left_top.color = currColor;
        left_top.uv0 = new Vector2(0, 1);
        UIVertex right_top = new UIVertex();
        right_top.position = new Vector3(_uv.x + currBrush.width / 2, _uv.y + currBrush.height / 2, 0);
        right_top.color = currColor;
        right_top.uv0 = new Vector2(1, 1);
        UIVertex right_down = new UIVertex();
        right_down.position = new Vector3(_uv.x + currBrush.width / 2, _uv.y - currBrush.height / 2, 0);
        right_down.color = currColor;
        right_down.uv0 = new Vector2(1, 0);
        UIVertex left_down = new UIVertex();
        left_down.position = new Vector3(_uv.x - currBrush.width / 2, _uv.y - currBrush.height / 2, 0);
        left_down.color = currColor;
        left_down.uv0 = new Vector2(0, 0);

        // Corners are queued left-top, right-top, right-down, left-down, walking the quad
        // clockwise.
        m_UIVertices.Add(left_top);
        m_UIVertices.Add(right_top);
        m_UIVertices.Add(right_down);
        m_UIVertices.Add(left_down);
    }

    private IEnumerator DrawT(Vector2 pPoint, Sketchpad sketchpad)
    {
        Draw(pPoint, sketchpad);
        yield return null;
    }
    /// <summary>
    /// Stamps the brush once into Sketchpad_T, reading each pixel with GetPixel and writing the
    /// whole block with one SetPixels; Apply is left to the caller. pPoint is the brush centre in
    /// pixels and is moved to the block's lower-left corner before clamping.
    /// </summary>
    public void NewDraw(Vector2 pPoint, Sketchpad sketchpad)
    {
        pPoint = pPoint - new Vector2(currBrush.width / 2, currBrush.height / 2);
        // Set clamps the corner so the whole block lies inside the canvas, keeping the SetPixels
        // rectangle in range; near an edge the dab is shifted inward rather than cut off.
        Vector2 newS = Set((int)pPoint.x, (int)pPoint.y, currBrush.width, currBrush.height);
        int x = Mathf.FloorToInt(newS.x);
        int y = Mathf.FloorToInt(newS.y);
        // Filled row by row (j outer, i inner), the order SetPixels expects for a block.
        Color[] pixelToColor = new Color[currBrush.width * currBrush.height];
        int index = 0;
        for (int j = 0; j < currBrush.height; j++)
        {
            for (int i = 0; i < currBrush.width; i++)
            {
                Vector2 currPos = new Vector2(x + i, y + j);
                // apha1 and apha2 are transparencies (1 minus alpha) of the brush pixel and of the
                // canvas pixel.
                float apha1 = 1f - currBrush.GetPixel(i, j).a;
                float apha2 = 1f - sketchpad.Sketchpad_T.GetPixel(x + i, y + j).a;
                // Holding LeftAlt erases too: canvas alpha is multiplied by the brush
                // transparency, so an opaque brush pixel clears the pixel and a half-transparent
                // one halves its alpha, leaving colour untouched.
                if (Input.GetKey(KeyCode.LeftAlt) || eraserOpen)
                {
                    Color line = sketchpad.Sketchpad_T.GetPixel(x + i, y + j);
                    pixelToColor[index++] = new Color(line.r, line.g, line.b, line.a * apha1);
                }
                else
                {
                    pixelToColor[index++] = calculateAlphaValue(currColor, sketchpad.Sketchpad_T.GetPixel(x + i, y + j), apha1, apha2);
                }
            }
        }
        sketchpad.Sketchpad_T.SetPixels((int)newS.x, (int)newS.y, currBrush.width, currBrush.height, pixelToColor);
    }
    /// <summary>
    /// Clamps a block's lower-left corner to huabuWidth × huabuHeigh rather than to the sketchpad
    /// texture, so those fields must match its size. Example: x = -10 becomes 0; x = 2000 with
    /// width 100 becomes 1948. A block larger than the canvas gets a negative corner.
    /// </summary>
    Vector2 Set(int x, int y, int width, int heigh)
    {
        if (x < 0)
        {
            x = 0;
        }
        else if (x + width > huabuWidth)
        {
            x = huabuWidth - width;
        }

        if (y < 0)
        {
            y = 0;
        }
        else if (y + heigh > huabuHeigh)
        {
            y = huabuHeigh - heigh;
        }
        Vector2 scope;
        scope.x = x;
        scope.y = y;
        return scope;
    }


    /// <summary>
    /// Per-pixel variant of NewDraw that writes with SetPixel and does not shift the block inward
    /// at edges: pixels outside the texture are skipped. It also handles the printing colour and
    /// the sticker alpha mask.
    /// </summary>
    public void Draw(Vector2 pPoint, Sketchpad sketchpad)
    {
        Rect rect = new Rect(0, 0, sketchpad.Sketchpad_T.width, sketchpad.Sketchpad_T.height);
        pPoint = pPoint - new Vector2(currBrush.width / 2, currBrush.height / 2);
        int x = Mathf.FloorToInt(pPoint.x);
        int y = Mathf.FloorToInt(pPoint.y);

        for (int i = 0; i < currBrush.width; i++)
        {
            for (int j = 0; j < currBrush.height; j++)
            {
                Vector2 currPos = new Vector2(x + i, y + j);

                // Pixels that already equal currColor exactly are left alone, even in erase or
                // printing mode.
                if (sketchpad.Sketchpad_T.GetPixel(x + i, y + j) == currColor)
                {
                    continue;
                }

                if (rect.Contains(currPos))
                {
                    float apha1 = 1f - currBrush.GetPixel(i, j).a;
                    float apha2 = 1f - sketchpad.Sketchpad_T.GetPixel(x + i, y + j).a;
                    // In erase mode the pixel goes to Eraser, which changes that pixel in every
                    // sketchpad in allSketchpad, not only this one.
                    if (Input.GetKey(KeyCode.LeftAlt) || eraserOpen)
                    {
                        Eraser(currPos, printTexture, i, j);
                    }
                    else if (sketchpad.gameObject.GetComponent<StickerSketchpad>())
                    {
                        // On a sketchpad with a StickerSketchpad component the blended colour is
                        // multiplied by (1,1,1,a) from Sketchpad_A, so paint only shows where that
                        // mask is opaque.
                        if (printing)
                        {
                            sketchpad.Sketchpad_T.SetPixel((int)currPos.x, (int)currPos.y, calculateAlphaValue(printColor, sketchpad.Sketchpad_T.GetPixel(x + i, y + j), apha1, apha2) * new Color(1.0f, 1.0f, 1.0f, sketchpad.Sketchpad_A.GetPixel(x + i, y + j).a));
                        }
                        else
                        {
                            sketchpad.Sketchpad_T.SetPixel((int)currPos.x, (int)currPos.y, calculateAlphaValue(currColor, sketchpad.Sketchpad_T.GetPixel(x + i, y + j), apha1, apha2) * new Color(1.0f, 1.0f, 1.0f, sketchpad.Sketchpad_A.GetPixel(x + i, y + j).a));
                        }
                    }
                    else
                    {
                        if (printing)
                        {
                            sketchpad.Sketchpad_T.SetPixel((int)currPos.x, (int)currPos.y, calculateAlphaValue(printColor, sketchpad.Sketchpad_T.GetPixel(x + i, y + j), apha1, apha2));
                        }
                        else
                        {
                            sketchpad.Sketchpad_T.SetPixel((int)currPos.x, (int)currPos.y, calculateAlphaValue(currColor, sketchpad.Sketchpad_T.GetPixel(x + i, y + j), apha1, apha2));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 按照点 抓取某个点在图片上的颜色
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="pattern"></param>
    /// <returns></returns>
    public Color ReadPixelColor(Vector2 pos, Texture2D pattern)
    {
        Color color = new Color();
        float x = pos.x;
        float y = pos.y;
        // Wraps the coordinates by repeated subtraction so the pattern tiles: x = 2500 on a
        // 1024-wide pattern becomes 1476, then 452. Only values above the size are reduced; a
        // value equal to the size or below zero reaches GetPixel unchanged.
        for (; x > pattern.width; x = x - pattern.width)
        {
        }
        for (; y > pattern.height; y = y - pattern.height)
        {
        }
        color = pattern.GetPixel((int)x, (int)y);
        return color;
    }
    #endregion

    #region 画布填充
    /// <summary>
    /// 射线获取画布坐标
    /// </summary>
    /// <param name="currPos"></param>
    /// <param name="sketchpad"></param>
    public void DoSketchpadFill(Vector2 currPos, Sketchpad sketchpad)
    {
        // Same ray cast as DoDraw, but only at the given point; a miss fills nothing.
        Ray lRay = new Ray(currPos, new Vector3(0, 0, 100));
        Debug.DrawRay(currPos, new Vector3(0, 0, 100));
        RaycastHit lHit;
        if (Physics.Raycast(lRay, out lHit, 1000, -2147483648))
        {
            Vector2 textrueCoord = lHit.textureCoord;
            textrueCoord.x = textrueCoord.x * sketchpad.Sketchpad_T.width;
            textrueCoord.y = textrueCoord.y * sketchpad.Sketchpad_T.height;

            SketchpadFill(textrueCoord, sketchpad);
        }
    }

    /// <summary>
    /// 某色块填充
    /// </summary>
    /// <param name="pPoint"></param>
    /// <param name="sketchpad"></param>
    public void SketchpadFill(Vector2 pPoint, Sketchpad sketchpad)
    {
        // Regions are matched by the alpha of Sketchpad_L at the tapped pixel.
        float alpha = sketchpad.Sketchpad_L.GetPixel((int)pPoint.x, (int)pPoint.y).a;

        // Both arrays are indexed together, so Sketchpad_T and Sketchpad_L must have the same
        // size.
        Color[] pixelList = sketchpad.Sketchpad_T.GetPixels();
        Color[] pixesForLine = sketchpad.Sketchpad_L.GetPixels();
        for (int i = 0; i < pixelList.Length; i++)
        {
            // Every pixel anywhere whose line alpha equals the key exactly is painted, whether or
            // not it touches the tapped pixel; a key of 0 fills nothing.
            if (pixesForLine[i].a == alpha && pixesForLine[i].a > 0)
            {
                pixelList[i] = currColor;
            }
        }
        sketchpad.Sketchpad_T.SetPixels(pixelList);
        sketchpad.Sketchpad_T.Apply();
    }
    #endregion

    #region 核心修改算法
    /// <summary>
    /// Composites c1 over c2 using transparencies (1 minus alpha) rather than alphas: alpha1 for
    /// c1's layer, alpha2 for c2. Output alpha is 1 - alpha1·alpha2 and RGB is c1·(1 - alpha1) +
    /// c2·alpha1. Example: red over (0,0,1,0.5) with brush alpha 0.25 gives alpha1 0.75 and alpha2
    /// 0.5, so alpha 0.625 and colour (0.25, 0, 0.75).
    /// </summary>
    protected Color calculateAlphaValue(Color c1, Color c2, float alpha1, float alpha2) //用于修改颜色
    {
        // Both transparencies are clamped to 0..1 before use.
        if (alpha1 < MIN_ALPHA)
        {
            alpha1 = MIN_ALPHA;
        }
        else if (alpha1 > MAX_ALPHA)
        {
            alpha1 = MAX_ALPHA;
        }
        if (alpha2 < MIN_ALPHA)
        {
            alpha2 = MIN_ALPHA;
        }
        else if (alpha2 > MAX_ALPHA)
        {
            alpha2 = MAX_ALPHA;
        }
        float alphaOut = MAX_ALPHA - alpha1 * alpha2;

        // A fully transparent canvas pixel takes c1's RGB, so a soft brush edge on an empty area
        // fades c1's own colour instead of mixing toward whatever RGB the empty pixel holds.
        if (c2.a == 0)
        {
            c2 = new Color(c1.r, c1.g, c1.b, c2.a);
        }
        float R = (c1.r * (MAX_ALPHA - alpha1) + c2.r * alpha1) / MAX_ALPHA;
        float G = (c1.g * (MAX_ALPHA - alpha1) + c2.g * alpha1) / MAX_ALPHA;
        float B = (c1.b * (MAX_ALPHA - alpha1) + c2.b * alpha1) / MAX_ALPHA;

        return new Color(R, G, B, alphaOut);
    }
    /// <summary>
    /// 修改画笔
    /// </summary>
    public void SelectBursh(int burshID)
    {
        // Choosing a normal brush ends special-brush printing; SelectSpecialBursh depends on
        // setting printing after this call.
        printing = false;
        currBrushID = burshID;
        NowBrushId = burshID;
        SetBursh();
    }

    /// <summary>
    /// Rebuilds currBrush from allBrush[currBrushID] at a size set by the active slider; integer
    /// division drops the fraction of the base term. Paint: width/10 + width·0.5·slider, so 128
    /// pixels at slider 1 gives 12 + 64 = 76. Eraser: width/5 + width·slider, so 128 at 0.5 gives
    /// 25 + 64 = 89.
    /// </summary>
    public void SetBursh()
    {
        if (!eraserOpen)
        {
            Texture2D oldT = allBrush[currBrushID];

            float width = oldT.width / 10 + oldT.width * 0.5f * sliderBrush.value;
            float heigh = oldT.height / 10 + oldT.height * 0.5f * sliderBrush.value;
            currBrush = TextureTools.ScaleTexture(oldT, (int)width, (int)heigh);
        }
        else
        {
            Texture2D oldT = allBrush[currBrushID];

            float width = oldT.width / 5 + oldT.width * sliderEraser.value;
            float heigh = oldT.height / 5 + oldT.height * sliderEraser.value;
            currBrush = TextureTools.ScaleTexture(oldT, (int)(width), (int)(heigh));


        }
    }

    /// <summary>
    /// 修改特殊效果笔
    /// </summary>
    /// <param name="SpecialID"></param>
    public void SelectSpecialBursh(int SpecialID)
    {
        // SelectBursh(0) clears printing, so printing is set after it.
        SelectBursh(0);
        printTexture = allPrintTexture[SpecialID];
        printing = true;
    }

    /// <summary>
    /// 修改颜色
    /// </summary>
    /// <param name="id"></param>
    public void SetColor(int id)
    {
        printing = false;
        // The colour comes from the Image on the first child of pen colour entry id, so id must be
        // a valid child index.
        currColor = DrawGameUI.instance.penColor.GetChild(id).GetChild(0).GetComponent<Image>().color;
        // SelectBursh also clears printing and rebuilds the brush at the current slider size.
        SelectBursh(NowBrushId);

        // In Pading mode with the eraser on, choosing a colour fires OnClick on the button for
        // NowBrushId in the brush list.
        if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.Pading)
        {
            SelectBursh(NowBrushId);
            if (eraserOpen)
            {
                DrawGameUI.instance.sidebar.transform.Find("Brush/BrushList").GetComponent<BtnListAction>()
                   .btnList[NowBrushId].GetComponent<BtnItem>().OnClick();
            }
        }
        Debug.Log(DrawGameUI.instance.penColor.GetChild(id).GetComponent<Image>().color);
    }

    #endregion

    #region 贴纸功能

    /// <summary>
    /// Loads the sticker prefab for currStickerID from Resources, puts it at StickerPos as its
    /// child and makes it PlayerInputController's current sticker. Outside fabuing, StickerPos is
    /// reset to scale 1 before parenting and tripled after, so the parent ends at scale 3 on every
    /// call rather than 9, 27 and so on; SetParent keeps the sticker's world size at that moment.
    /// </summary>
    public GameObject CreatNewSticker()
    {
        if (!DrawGameUI.instance.fabuing)
        {
            GameObject.Find("StickerPos").transform.localScale = Vector3.one; 
        } 
        //实例贴纸 选中
        GameObject StickerFemove = Instantiate(Resources.Load("Animations/SpineAnimation/Perfabs/Sticker_" + currStickerID, typeof(GameObject)), GameObject.Find("StickerPos").transform.position, new Quaternion()) as GameObject;
        StickerFemove.transform.SetParent(GameObject.Find("StickerPos").transform);
        if (!DrawGameUI.instance.fabuing)
        {
            GameObject.Find("StickerPos").transform.localScale *= 3;
        }
        // Z comes from nowPageDepth, so each new sticker gets its own depth.
        StickerFemove.transform.position = new Vector3(StickerFemove.transform.position.x, StickerFemove.transform.position.y, nowPageDepth);
        PlayerInputController.instance.CurrStickerTran = StickerFemove.transform;
        return StickerFemove;
    }
    /// <summary>
    /// Starts sticker placement: switches the sticker and editing panels, creates the sticker, then
    /// opens a DrawCourse record. That record is a Sticker record only if PlayerInputController's
    /// draw state is already Sticker when this runs.
    /// </summary>
    public void SelectSticker(int id)
    {
        Input.multiTouchEnabled = true;
        currStickerID = id;
        //创建贴纸
        //产生贴纸停在中间
        DrawGameUI.instance.stickerPanel.transform.Find("Panel").gameObject.SetActive(false);
        DrawGameUI.instance.bianjijiemian.transform.Find("tiezhi/Select").gameObject.SetActive(true);
        DrawGameUI.instance.stickerPanel.transform.Find("LR").gameObject.SetActive(false);
        DrawGameUI.instance.stickerPanel.transform.Find("Interface").gameObject.SetActive(true);
        DrawGameUI.instance.fakeButtons.SetActive(true);
        DrawGameUI.instance.bianjijiemian.SetActive(false);
        CreatNewSticker();
        DrawCourseStar();
        // Passes the sticker id followed by "Sticker" to the umengEvent method of the current
        // Android activity.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", id.ToString() + "Sticker");
    }
    /// <summary>
    /// Turns the current sticker 180° about its Y axis; nothing happens when no sticker is
    /// selected.
    /// </summary>
    public void StickerRotate()
    {
        if (PlayerInputController.instance.CurrStickerTran != null)
        {
            PlayerInputController.instance.CurrStickerTran.Rotate(0, 180, 0);
        }

    }
    /// <summary>
    /// 贴纸绘制结束
    /// </summary>
    public void StickerFinish()
    {
        // Ends sticker placement; the current sticker must still be set, since its Kuang child is
        // hidden and the reference cleared below.
        Input.multiTouchEnabled = false;

        // The next sticker goes 0.1 lower in z than this one.
        nowPageDepth -= 0.1f;
        DrawGameUI.instance.stickerPanel.SetActive(false);
        DrawGameUI.instance.fakeButtons.SetActive(false);

        DrawGameUI.instance.bianjijiemian.SetActive(true);
        if (DrawGameUI.instance.fabuing)
        {
            DrawGameUI.instance.bianjijiemian.transform.Find("tiezhi/Select").gameObject.SetActive(false);
        } 
        PlayerInputController.instance.CurrStickerTran.Find("Kuang").gameObject.SetActive(false);

        PlayerInputController.instance.CurrStickerTran = null;
    }

    /// <summary>
    /// Removes the last DrawCourse record, which is the one SelectSticker opened only if no record
    /// was added since, then destroys the current sticker and clears the reference; CurrStickerTran
    /// must be set.
    /// </summary>
    public void StickerDelete()
    {
        DrawCourse.RemoveAt(DrawCourse.Count - 1);
        DrawGameUI.instance.stickerPanel.SetActive(false);
        DrawGameUI.instance.fakeButtons.SetActive(false);
        DrawGameUI.instance.bianjijiemian.SetActive(true);
        DrawGameUI.instance.bianjijiemian.transform.Find("tiezhi/Select").gameObject.SetActive(false);
        Destroy(PlayerInputController.instance.CurrStickerTran.gameObject);
        PlayerInputController.instance.CurrStickerTran = null;
    }
    #endregion

    #region 印章功能

    /// <summary>
    /// 选择印章
    /// </summary>
    /// <param name="id"></param>
    public void SelectStamp(int id)
    {
        currStampID = id;
    }


    /// <summary>
    /// Places stamps along the drag from lastPos toward drawPos, one per stampInterval and at most
    /// 50 per call, recording each as "x*y*" in the last DrawCourse record. Example: interval 1,
    /// lastPos (0,0), drawPos (2.5,0) gives stamps at x 1 and 2; the remaining 0.5 is too short, so
    /// the loop stops with lastPos at (2,0).
    /// </summary>
    public void CreatStamp(Vector2 drawPos, Sketchpad sketchpad, bool drawCourse)
    {
        int trackCount = 50;
        while (trackCount-- > 0)
        {

            Vector2 v = (drawPos - lastPos);
            //按标记点的密度做插入
            if (v.magnitude >= stampInterval || stampFirst)
            {
                // With stampFirst and a drag shorter than the interval, ClampMagnitude leaves v as
                // is, so the first stamp lands on drawPos itself.
                Vector2 currPos = lastPos + Vector2.ClampMagnitude(v, stampInterval);

                #region 屏幕坐标射线射向模型
                Ray lRay = new Ray(currPos, new Vector3(0, 0, 100));
                Debug.DrawRay(currPos, new Vector3(0, 0, 100), Color.green);
                RaycastHit lHit;
                if (Physics.Raycast(lRay, out lHit, 1000, -2147483648))
                {
                    Vector2 textrueCoord = lHit.textureCoord;
                    textrueCoord.x = textrueCoord.x * sketchpad.Sketchpad_T.width;
                    textrueCoord.y = textrueCoord.y * sketchpad.Sketchpad_T.height;

                    DrawCourse[DrawCourse.Count - 1] = DrawCourse[DrawCourse.Count - 1] + Math.Round(currPos.x, 2).ToString(CultureInfo.InvariantCulture)
                        + "*" + Math.Round(currPos.y, 2).ToString(CultureInfo.InvariantCulture) + "*";
                    DrawStamp(textrueCoord, stampIcon[currStampID].GetObjStamp(),sketchpad);
                }

                #endregion

                lastPos = currPos;

                //发送标记点完毕 之后的点不再需要发送
                stampFirst = false;
            }
            else
            {
                break;
            }
            //tips:备用方案1

            if (Vector2.Distance(drawPos, lastPos) < 0.05f)
            {
                // Apply runs once the stamps reach within 0.05 of drawPos; DrawStamp has already
                // applied each stamp.
                sketchpad.Sketchpad_T.Apply();
                break;
            }
        }
    }

    /// <summary>
    /// 印章改色
    /// </summary>
    public void DrawStamp(Vector2 drawPos, Texture2D image, Sketchpad sketchpad)
    {
        // Lays the stamp image centred on drawPos: for each image pixel inside the texture, the
        // canvas pixel is read into printColor and blended with the image pixel by
        // RemixStampColor. Image pixels are read with their own indices, which stay inside the
        // image.
        Rect rect = new Rect(0, 0, sketchpad.Sketchpad_T.width, sketchpad.Sketchpad_T.height);
        drawPos = drawPos - new Vector2(image.width / 2, image.height / 2);
        int x = Mathf.FloorToInt(drawPos.x);
        int y = Mathf.FloorToInt(drawPos.y);

        for (int i = 0; i < image.width; i++)
        {
            for (int j = 0; j < image.height; j++)
            {
                Vector2 currPos = new Vector2(x + i, y + j);
                // printColor is read before the bounds check, so it is left holding the last
                // canvas pixel read.
                printColor = ReadPixelColor(currPos, sketchpad.Sketchpad_T);

                if (rect.Contains(currPos))
                {
                    Color drawColor = RemixStampColor(printColor, ReadPixelColor(new Vector2(i, j), image));
                    sketchpad.Sketchpad_T.SetPixel((int)currPos.x, (int)currPos.y, drawColor);
                }
            }
        }
        // Applies both this sketchpad and the player's current one, which may be the same texture.
        sketchpad.Sketchpad_T.Apply();
        PlayerInputController.instance.CurrSketchapadDraw.Sketchpad_T.Apply();
    }

    /// <summary>
    /// 混合划过区域的颜色和模板的维度
    /// </summary>
    /// <param name="printC"></param>
    /// <param name="stampC"></param>
    /// <returns></returns>
    public Color RemixStampColor(Color printC, Color stampC)
    {
        // A transparent canvas pixel takes the stamp pixel unchanged. Otherwise the stamp is laid
        // over using its own alpha as weight and the alphas are added: stamp (1,0,0,0.25) on
        // (0,0,1,1) gives colour (0.25, 0, 0.75) with alpha 1.25, above 1.
        if (printC.a == 0)
        {
            return stampC;
        }
        else
        {
            float a1 = stampC.a;
            float a2 = 1 - a1;
            Color final = new Color(stampC.r * a1 + printC.r * a2, stampC.g * a1 + printC.g * a2, stampC.b * a1 + printC.b * a2, a1 + printC.a);
            if (final.g < 0.5f && final.g > 0)
            {
                DBG.DEBUG_MSG(string.Empty);
            }
            return final;
        }
    }

    #endregion

    #region 橡皮擦功能
    /// <summary>
    /// Turns on erasing with brush 0, sized by sliderEraser; NowBrushId keeps the painting brush.
    /// In this class only PlayTest's Paint and Stamp branches set eraserOpen back to false.
    /// </summary>
    public void SelectEraser()
    {
        eraserOpen = true;
        currBrushID = 0;
        SetBursh();
    }
    /// <summary>
    /// Erases one pixel in every sketchpad in allSketchpad by scaling its alpha by the brush
    /// transparency at (i, j); RGB stays. The bounds test uses a fixed 2048×1024 rectangle rather
    /// than a texture's size, and printColor is overwritten with the background colour at pPoint.
    /// </summary>
    public void Eraser(Vector2 pPoint, Texture2D background, int i, int j)
    {
        Rect rect = new Rect(0, 0, 2048, 1024);
        int x = Mathf.FloorToInt(pPoint.x);
        int y = Mathf.FloorToInt(pPoint.y);
        printColor = ReadPixelColor(pPoint, background);
        float apha1 = 1f - currBrush.GetPixel(i, j).a;
        float alpha = 1f - ReadPixelColor(pPoint, background).a;

        if (rect.Contains(pPoint))
        {
            for (int n = 0; n < allSketchpad.Count; n++)
            {
                Color tips = allSketchpad[n].Sketchpad_T.GetPixel(x, y);
                allSketchpad[n].Sketchpad_T.SetPixel(x, y, new Color(tips.r, tips.g, tips.b, tips.a * apha1));
            }
        }
    }
    #endregion

    #region 自定义背景
    /// <summary>
    /// 背景拼接算法
    /// </summary>
    /// <param name="first"></param>
    public void ScenesBackground(bool first)
    {
        // With first true, (2·cameraWidth + 1)² tiles are cloned from cavasObj at 2-unit spacing
        // and z 100 under cavasObj's parent; cameraWidth 5 gives an 11×11 grid of 121 tiles from
        // -10 to 10. Calling it with true again adds another full grid; with false, existing tiles
        // only get the new sprite.
        if (first)
        {
            for (int i = -cameraWidth; i <= cameraWidth; i++)
            {
                for (int j = -cameraWidth; j <= cameraWidth; j++)
                {
                    GameObject cavasNew = Instantiate(cavasObj);
                    cavasNew.transform.position = new Vector3(i * 2, j * 2, 100);
                    cavasNew.transform.parent = cavasObj.transform.parent;
                    cavasNew.GetComponent<Image>().sprite = cavasBackground;
                    allCavasObj.Add(cavasNew.GetComponent<Image>());
                }
            }
        }
        else
        {
            foreach (Image cavas in allCavasObj)
            {
                cavas.sprite = cavasBackground;
            }
        }
    }

    /// <summary>
    /// Switches every tile already in allCavasObj to background cavasID; no tiles are created here.
    /// </summary>
    public void DrawCavasSelect(int cavasID)
    {
        cavasBackground = allCavas[cavasID];
        ScenesBackground(false);
    }

    #endregion

    #region 自由画模式下的控制方法

    /// <summary>
    /// 作画过程播放测试
    /// </summary>
    /// <param name="n"></param>
    public void PlayTest(int n)
    {
        /*----播放完毕后的动作----*/
        if (n >= DrawCourse.Count)
        {
            Debug.Log("播放完毕！");
            DrawGameUI.instance.transform.Find("PlayTest").gameObject.SetActive(true);
            return;
        }

        // Records are comma-separated with the kind first. Paint and Eraser: slider, r*g*b*a,
        // brush id, then x*y points; Sticker: sticker id, then nine-value transforms; Stamp: stamp
        // id, then x*y*k points. Each branch either starts a coroutine that calls PlayTest(n + 1)
        // when done or calls it directly, so records replay strictly in order.
        string[] str = DrawCourse[n].Split(',');

        if (str[0].Equals("Eraser"))
        {
            // Paint and Eraser replays restore slider, colour and brush before drawing, and enable
            // the current pad's collider so the replay's ray casts can hit it; AutoDraw disables
            // it afterwards.
            PlayerInputController.instance.SetPlayerDrawState(1);
            PlayerInputController.instance.CurrSketchapadDraw.DrawMeshCollider.enabled = true;
            eraserOpen = true;

            sliderBrush.value = float.Parse(str[1], CultureInfo.InvariantCulture);
            string[] colorrgb = str[2].Split('*');
            currColor = new Color(float.Parse(colorrgb[0], CultureInfo.InvariantCulture), float.Parse(colorrgb[1], CultureInfo.InvariantCulture), float.Parse(colorrgb[2], CultureInfo.InvariantCulture), float.Parse(colorrgb[3], CultureInfo.InvariantCulture));
            currBrushID = int.Parse(str[3]);
            SetBursh();

            StartCoroutine(AutoDraw(str, n));
        }
        else if (str[0].Equals("Paint"))
        {
            PlayerInputController.instance.SetPlayerDrawState(1);
            PlayerInputController.instance.CurrSketchapadDraw.DrawMeshCollider.enabled = true;
            eraserOpen = false;

            sliderBrush.value = float.Parse(str[1], CultureInfo.InvariantCulture);
            string[] colorrgb = str[2].Split('*');
            currColor = new Color(float.Parse(colorrgb[0], CultureInfo.InvariantCulture), float.Parse(colorrgb[1], CultureInfo.InvariantCulture), float.Parse(colorrgb[2], CultureInfo.InvariantCulture), float.Parse(colorrgb[3], CultureInfo.InvariantCulture));
            currBrushID = int.Parse(str[3]);
            SetBursh();

            StartCoroutine(AutoDraw(str, n));
        }
        else if (str[0].Equals("Sticker"))
        {
            currStickerID = int.Parse(str[1]);
            PlayerInputController.instance.playerDrawState = PlayerDrawState.Sticker;
            // The sticker is created from the recorded id; AutoSticker then moves it and calls
            // StickerFinish.
            CreatNewSticker();

            StartCoroutine(AutoSticker(str, n));
        }
        else if (str[0].Equals("Stamp"))
        {
            PlayerInputController.instance.SetPlayerDrawState(1);
            PlayerInputController.instance.CurrSketchapadDraw.DrawMeshCollider.enabled = true;
            eraserOpen = false;

            currStampID = int.Parse(str[1]);

            StartCoroutine(AutoStamp(str, n));
        }
        else if (str[0].Equals("Canvas"))
        {
            //暂时废弃的功能
            PlayTest(n + 1);
        }
        else if (str[0].Equals("Frame"))
        {
            // Frames go under UIAppreciate/Frame or UIAppreciatePad/Frame by mode; in any other
            // mode anim stays null and the frame is left at the scene root.
            Transform anim = null;
            if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.Appreciate)
            {
                anim = GameObject.Find("UIAppreciate/Frame").transform;
            }
            else if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.AppreciatePad)
            {
                anim = GameObject.Find("UIAppreciatePad/Frame").transform;
            }

            int frameID = int.Parse(str[1]);
            GameObject frame = Instantiate(DrawGameUI.instance.frames[frameID]);
            frame.transform.parent = anim;
            frame.transform.localScale = Vector3.one;
            frame.transform.localPosition = Vector3.one;
            PlayTest(n + 1);
        }
        else if(str[0].Equals("ChangeDrawKind"))
        {
            DrawGameUI.instance.BtnChangeDrawKindOnClick(false);
            PlayTest(n + 1);
        }
        else
        {
            // Unknown kinds, including the "\n" record DrawCourseAnalysis makes from a trailing
            // newline, are skipped.
            PlayTest(n + 1);
        }
    }

    /// <summary>
    /// Replays one Paint or Eraser stroke one point per frame. DrawStart seeds lastPos from str[4],
    /// so the stroke does not join the previous one; every token containing '*' goes to DoDraw with
    /// drawCourse true, so nothing is recorded again, and the trailing token after the last comma
    /// is skipped. A record with no points throws here, since str[4] then has no second '*' field.
    /// </summary>
    IEnumerator AutoDraw(string[] str, int n)
    {
        DrawStart(new Vector2(float.Parse(str[4].Split('*')[0], CultureInfo.InvariantCulture), float.Parse(str[4].Split('*')[1], CultureInfo.InvariantCulture)));
        for (int i = 4; i < str.Length; i++)
        {
            if (str[i].Contains("*"))
            {
                Vector2 textrueCoord = new Vector2(float.Parse(str[i].Split('*')[0], CultureInfo.InvariantCulture), float.Parse(str[i].Split('*')[1], CultureInfo.InvariantCulture));
                DoDraw(textrueCoord, PlayerInputController.instance.CurrSketchapadDraw, true);
                // Yielding a float waits one frame, as yield return null does; the value is not a
                // delay.
                yield return Time.deltaTime;
            }
        }
        PlayerInputController.instance.CurrSketchapadDraw.DrawMeshCollider.enabled = false;
        PlayTest(n + 1);
    }

    /// <summary>
    /// Replays the sticker's recorded transforms one per frame. Tokens from index 2 up to but not
    /// including the last must each hold nine '*'-separated floats: local position xyz, scale xyz,
    /// Euler angles xyz. StickerFinish then releases the sticker.
    /// </summary>
    IEnumerator AutoSticker(string[] str, int n)
    {
        for (int i = 2; i < str.Length - 1; i++)
        {
            string[] cstr = str[i].Split('*');
            Transform currSticker = PlayerInputController.instance.CurrStickerTran;
            currSticker.localPosition = new Vector3(float.Parse(cstr[0], CultureInfo.InvariantCulture), float.Parse(cstr[1], CultureInfo.InvariantCulture), float.Parse(cstr[2], CultureInfo.InvariantCulture));
            currSticker.localScale = new Vector3(float.Parse(cstr[3], CultureInfo.InvariantCulture), float.Parse(cstr[4], CultureInfo.InvariantCulture), float.Parse(cstr[5], CultureInfo.InvariantCulture));
            currSticker.localEulerAngles = new Vector3(float.Parse(cstr[6], CultureInfo.InvariantCulture), float.Parse(cstr[7], CultureInfo.InvariantCulture), float.Parse(cstr[8], CultureInfo.InvariantCulture));
            yield return Time.deltaTime;
        }
        StickerFinish();
        PlayTest(n + 1);
    }

    /// <summary>
    /// Replays a stamp trail one token per frame, from index 2 to the one before last; each token
    /// is x*y*k, the ray origin plus the value passed to GetObjStamp, and each hit stamps through
    /// DrawStamp on the current pad.
    /// </summary>
    IEnumerator AutoStamp(string[] str, int n)
    {
        DrawStart(new Vector2(float.Parse(str[2].Split('*')[0], CultureInfo.InvariantCulture), float.Parse(str[2].Split('*')[1], CultureInfo.InvariantCulture)));
        Debug.Log(str.Length);
        for (int i = 2; i < str.Length - 1; i++)
        {
            Vector2 movePos = new Vector2(float.Parse(str[i].Split('*')[0], CultureInfo.InvariantCulture), float.Parse(str[i].Split('*')[1], CultureInfo.InvariantCulture));

            #region 屏幕坐标射线射向模型
            Ray lRay = new Ray(movePos, new Vector3(0, 0, 100));
            Debug.DrawRay(movePos, new Vector3(0, 0, 100), Color.green);
            RaycastHit lHit;
            if (Physics.Raycast(lRay, out lHit, 1000, -2147483648))
            {
                Vector2 textrueCoord = lHit.textureCoord;
                textrueCoord.x = textrueCoord.x * PlayerInputController.instance.CurrSketchapadDraw.Sketchpad_T.width;
                textrueCoord.y = textrueCoord.y * PlayerInputController.instance.CurrSketchapadDraw.Sketchpad_T.height;

                DrawStamp(textrueCoord, stampIcon[currStampID].GetObjStamp(int.Parse(str[i].Split('*')[2])), PlayerInputController.instance.CurrSketchapadDraw);
            }
            #endregion
            yield return Time.deltaTime;
        }

        PlayerInputController.instance.CurrSketchapadDraw.DrawMeshCollider.enabled = false;
        PlayTest(n + 1);
    }



    /// <summary>
    /// 关闭引导 标记本次绘画过程的开始，计算每次绘画过程的起始索引
    /// </summary>
    public void DrawCourseStar()
    {
        // Closes the previous record with "\n" before opening a new one, so DrawCourseToString
        // yields one record per line.
        if (DrawCourse.Count != 0)
        {
            DrawCourse[DrawCourse.Count - 1] = DrawCourse[DrawCourse.Count - 1] + "\n";
        }

        // The header follows PlayerInputController's draw state; in any other state no record is
        // added and later points go to the previous record. Example Paint header with slider 0.5,
        // red and brush 2: "Paint,0.5,1*0*0*1,2,", then DoDraw points such as "3.25*1.5,".
        if (PlayerInputController.instance.playerDrawState == PlayerDrawState.Paint)
        {
            if (eraserOpen)
            {
                // Eraser records store sliderBrush, not sliderEraser, and PlayTest restores
                // sliderBrush from them.
                DrawCourse.Add("Eraser" + "," + sliderBrush.value.ToString(CultureInfo.InvariantCulture) + "," + currColor.r.ToString(CultureInfo.InvariantCulture) + "*" + currColor.g.ToString(CultureInfo.InvariantCulture) + "*" + currColor.b.ToString(CultureInfo.InvariantCulture) + "*" + currColor.a.ToString(CultureInfo.InvariantCulture) + "," + currBrushID + ",");
            }
            else
            {
                DrawCourse.Add("Paint" + "," + sliderBrush.value.ToString(CultureInfo.InvariantCulture) + "," + currColor.r.ToString(CultureInfo.InvariantCulture) + "*" + currColor.g.ToString(CultureInfo.InvariantCulture) + "*" + currColor.b.ToString(CultureInfo.InvariantCulture) + "*" + currColor.a.ToString(CultureInfo.InvariantCulture) + "," + currBrushID + ",");
            }
        }
        else if (PlayerInputController.instance.playerDrawState == PlayerDrawState.Sticker)
        {
            DrawCourse.Add("Sticker" + "," + currStickerID + ",");
        }
        else if (PlayerInputController.instance.playerDrawState == PlayerDrawState.Stamp)
        {
            DrawCourse.Add("Stamp" + "," + currStampID + ",");
        }
    }

    #endregion   

    #region 清除当前页面 并控制 第二张画布 为当前编辑内容
    /// <summary>
    /// Clears the page and makes allSketchpad[1] the current drawing pad; allSketchpad needs at
    /// least two entries. Destroy takes effect at the end of the frame, so looping over children
    /// while destroying them visits every child.
    /// </summary>
    public void PageClear()
    {
        PlayerInputController.instance.CurrSketchapadDraw = allSketchpad[1];
        nowPageDepth = -1;
        // Children whose name contains "Clone", the name Unity gives instantiated copies, are
        // removed.
        foreach (Transform s in transform)
        {
            Debug.Log(s.name);
            if (s.name.Contains("Clone"))
            {
                Destroy(s.gameObject);
            }
        }
        //清空2个画板第一层
        for (int i = 0; i < allSketchpad[0].Sketchpad_T.width; i++)
        {
            for (int j = 0; j < allSketchpad[0].Sketchpad_T.height; j++)
            {
                // Each pixel becomes white with alpha 0 through its own SetPixel call, 2,097,152
                // calls for a 2048×1024 texture.
                allSketchpad[0].Sketchpad_T.SetPixel(i,j,new Color(1,1,1,0));
            }
        }
        allSketchpad[0].Sketchpad_T.Apply();
        for (int i = 0; i < allSketchpad[1].Sketchpad_T.width; i++)
        {
            for (int j = 0; j < allSketchpad[1].Sketchpad_T.height; j++)
            {
                allSketchpad[1].Sketchpad_T.SetPixel(i, j, new Color(1, 1, 1, 0));
            }
        }
        allSketchpad[1].Sketchpad_T.Apply();
        //清空贴纸
        foreach (Transform t in GameObject.Find("StickerPos").transform)
        {
            Destroy(t.gameObject);
        }
        //清空手绘边框
        if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.Appreciate)
        {
            foreach (Transform t in GameObject.Find("UIAppreciate/Frame").transform)
            {
                Destroy(t.gameObject);
            }
        }
        else if (DrawGameUI.freeDrawKind == DrawGameUI.FreeDrawKind.AppreciatePad)
        {
            foreach (Transform t in GameObject.Find("UIAppreciatePad/Frame").transform)
            {
                Destroy(t.gameObject);
            }
        }
        DrawGameUI.instance.transform.Find("PlayTest").gameObject.SetActive(false);
        // Stops any replay chain in progress, along with AutoFocusing and every other coroutine on
        // this component.
        StopAllCoroutines();
    }
    #endregion

    #region 完成绘制 保存结果

    /// <summary>
    /// Does nothing while YindaoAudio is playing; otherwise hides kila, shows shootRect and calls
    /// AllFreeDrawFinish(false). ScreenShot turns kila back on.
    /// </summary>
    public void DrawFinish()
    {
        if (GameObject.Find("YindaoAudio").GetComponent<AudioSource>().isPlaying)
        {
            return;
        }
        instance.kila.SetActive(false);
        DrawGameUI.instance.shootRect.SetActive(true);
        DrawGameUI.instance.AllFreeDrawFinish(false);
    }

    /// <summary>
    /// Waits for WaitForEndOfFrame so ReadPixels copies the finished frame, grabs the whole screen
    /// into an RGB24 texture without mipmaps, restores the UI and kila, sets the shot on
    /// DrawEdiMaterial and hands it to HuazuoManage.ChangeScne.
    /// </summary>
    public IEnumerator ScreenShot()
    {
        //等到当前帧的渲染完成时
        yield return new WaitForEndOfFrame();
        Rect rec = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D screenShot = new Texture2D((int)rec.width, (int)rec.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rec, 0, 0);
        screenShot.Apply();
        DrawGameUI.instance.DrawFinish();
        DrawGameUI.instance.gameObject.SetActive(true);
        instance.kila.SetActive(true);
        DrawEdiMaterial.mainTexture = screenShot;
        HuazuoManage.Instance.ChangeScne(screenShot, null, UIhuozuozhanshiqu.ETagType.ziyouhua);
    }
    #endregion

    #region 自定义画布
    /// <summary>
    /// Toggle for the camera background. Turning on only starts the permission coroutine, while
    /// getMessage switches the camera on; turning off hides ARcamera and calls StopAllCoroutines,
    /// which also stops any running replay.
    /// </summary>
    public void CustomCavas()
    {
        if (!recording)
        {
            // Started by name, so the string must match the coroutine's method name exactly.
            StartCoroutine("CustomCavasIE");
            recording = true;
            DrawGameUI.instance.sidebar.transform.Find("Brush/BtnCustomCavas/On").gameObject.SetActive(true);
            DrawGameUI.instance.sidebar.transform.Find("Brush/BtnCustomCavas/Off").gameObject.SetActive(false);
        }
        else
        {
            recording = false;
            ARcamera.SetActive(false);
            DrawGameUI.instance.sidebar.transform.Find("Brush/BtnCustomCavas/On").gameObject.SetActive(false);
            DrawGameUI.instance.sidebar.transform.Find("Brush/BtnCustomCavas/Off").gameObject.SetActive(true);
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Hides cavasSketchpad, waits for the webcam permission request to finish, then calls
    /// isFreeDrawCamera on the current Android activity; this coroutine does not turn the camera on
    /// itself.
    /// </summary>
    public IEnumerator CustomCavasIE()
    {
        cavasSketchpad.gameObject.SetActive(false);
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        Debug.Log("相机权限");

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("isFreeDrawCamera");
    }

    /// <summary>
    /// Enables the camera background only when webcam permission is granted and msg is exactly
    /// "true": ARcamera on, autofocus loop started, cavasSketchpad shown with customMaterial. Any
    /// other reply sets the toggle back to off and stops every coroutine on this component.
    /// </summary>
    public void getMessage(string msg)
    {
        isCameraOpen = msg;

        if (Application.HasUserAuthorization(UserAuthorization.WebCam) && isCameraOpen == "true")
        {
            Debug.Log("xiangjitest");
            ARcamera.SetActive(true);
            StartCoroutine("AutoFocusing");
            cavasSketchpad.gameObject.SetActive(true);
            cavasSketchpad.GetComponent<MeshRenderer>().material = customMaterial;

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("umengEvent", "Shexiangji");
        }
        else
        {
            recording = false;
            DrawGameUI.instance.sidebar.transform.Find("Brush/BtnCustomCavas/On").gameObject.SetActive(false);
            DrawGameUI.instance.sidebar.transform.Find("Brush/BtnCustomCavas/Off").gameObject.SetActive(true);
            ARcamera.SetActive(false);
            cavasSketchpad.gameObject.SetActive(false);
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Asks Vuforia for continuous autofocus every 3 seconds until coroutines are stopped; the
    /// first request comes 3 seconds after the start.
    /// </summary>
    public IEnumerator AutoFocusing()
    {
        while (true)
        {
            Debug.Log("对焦ing");
            yield return new WaitForSeconds(3f);
            Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }

    /// <summary>
    /// Assigns tex to customMaterial at the end of every frame until stopped.
    /// </summary>
    public IEnumerator ChangeTex()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            customMaterial.mainTexture = tex;
        }
    }


    #endregion

    #region 绘制流程的整理
    /// <summary>
    /// Joins all records in order with no separator, relying on each record already ending in "\n"
    /// once a later one has been opened.
    /// </summary>
    public string DrawCourseToString()
    {
        string ss = string.Empty;
        for (int i = 0; i < DrawCourse.Count; i++)
        {
            ss += DrawCourse[i];
        }
        Debug.Log(ss.Length);
        return ss;
    }

    /// <summary>
    /// Splits a saved course on '\n' and appends each piece with its '\n' restored. Example:
    /// "A\nB\n" gives "A\n", "B\n" and "\n"; the last is an empty record that PlayTest skips. A
    /// null string adds nothing, and existing records are kept.
    /// </summary>
    public void DrawCourseAnalysis(string s)
    {
        if (s != null)
        {
            string[] ss = s.Split('\n');
            for (int i = 0; i < ss.Length; i++)
            {
                DrawCourse.Add(ss[i] + "\n");
            }
        }
    }
    #endregion
}
