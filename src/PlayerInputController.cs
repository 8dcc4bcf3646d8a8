/*
 * Routes pointer and touch input to the drawing system each frame. A press first raycasts to pick
 * the input state, Drawing when it lands on a layer 9 or 10 surface, and the same frame then
 * dispatches by draw state: paint strokes and stamps go to DdDrawing with CurrSketchapadDraw,
 * while sticker mode moves, scales and rotates CurrStickerTran from touches and appends its
 * transform to the last DrawCourse entry. On release the sketchpad colliders are re-enabled,
 * undoing the probing in GetInputRayObj, and the state returns to Normal, which plays the UI panel
 * animation forward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Globalization;
/// <summary>
/// 把主要函數集中在這裡處理
/// 主要物理處理函數
/// </summary>
public class PlayerInputController : MonoBehaviour
{

    //屬性模式區
    public PlayerInputState playerInputState;
    public PlayerDrawState playerDrawState;
    public static PlayerInputController instance;

    //存放當前要繪圖的地方
    public Sketchpad CurrSketchapadDraw;
    /// <summary>
    /// 存放當前貼紙的Tran處理(貼紙有專用Tran不用連帶移動繪圖板)
    /// </summary>
    public Transform CurrStickerTran;

    /// <summary>
    /// 用來控制UI出現與消失的動畫系統
    /// 整個畫面的Animation,動畫從下至螢幕上方
    /// </summary>
    public Animation uiAinm;

    /// <summary>
    /// Touches from the previous two-finger frame; pinch distance and twist angle are measured
    /// against them.
    /// </summary>
    Touch oldTouch1, oldTouch2;

    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        SetPlayerDrawState(1);
    }

    // Update is called once per frame
    void Update()
    {

        Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        Vector2 mousePositionInworld = Camera.main.ScreenToWorldPoint(mousePos);

        // Runs before the state branches, so a press on a drawable surface is already handled as
        // Drawing in the same frame.
        if (Input.GetMouseButtonDown(0))
        {
            SelectCurrSketchapadDraw();
        }

        if (Input.GetMouseButtonUp(0))
        {

            //點此mesh顯示SketchpadMeshColliders
            for (int a = 0; a < DdDrawing.instance.allSketchpadColliders.Count; a++)
            {
                // GetInputRayObj disables transparent pad colliders while looking through them;
                // lifting the pointer turns them back on. Null entries are skipped.
                if (DdDrawing.instance.allSketchpadColliders[a] != null)
                {
                    DdDrawing.instance.allSketchpadColliders[a].enabled = true;
                }
            }
            DdDrawing.instance.stampFirst = true;
        }

        if (playerInputState == PlayerInputState.Normal)
        {
            // Outside Drawing the particle effect is stopped every frame.
            DdDrawing.instance.kila.GetComponent<ParticleSystem>().Stop();
            if (playerDrawState == PlayerDrawState.Sticker && CurrStickerTran != null)
            {
                TouchInput(CurrStickerTran);
            }
        }
        else if (playerInputState == PlayerInputState.Drawing)
        {
            if (playerDrawState == PlayerDrawState.Paint)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // The effect follows the pointer; the stroke starts before the pad's collider
                    // is enabled for the following DoDraw calls.
                    DdDrawing.instance.kila.GetComponent<ParticleSystem>().Play();
                    DdDrawing.instance.kila.transform.position = mousePositionInworld;
                    DdDrawing.instance.DrawStart(mousePositionInworld);
                    DdDrawing.instance.DrawCourseStar();
                    // CurrSketchapadDraw must already be assigned here, as painting and stamping
                    // dereference it.
                    CurrSketchapadDraw.DrawMeshCollider.enabled = true;
                }

                if (Input.GetMouseButton(0))
                {
                    DdDrawing.instance.kila.transform.position = mousePositionInworld;
                    DdDrawing.instance.DoDraw(mousePositionInworld, CurrSketchapadDraw, false);
                }
                if (Input.GetMouseButtonUp(0))
                {
                    CurrSketchapadDraw.DrawMeshCollider.enabled = false;
                }
            }
            else if (playerDrawState == PlayerDrawState.Sticker)
            {
                // The press frame itself does nothing; sticker touches are handled from the
                // following frames.
                if (Input.GetMouseButtonDown(0))
                {
                }
                //可更改貼紙物件
                else if (CurrStickerTran != null)
                {
                    TouchInput(CurrStickerTran);
                }
            }
            else if (playerDrawState == PlayerDrawState.Stamp)
            {
                if (Input.GetMouseButtonDown(0))
                {

                    DdDrawing.instance.DrawStart(mousePositionInworld);
                    //點此mesh顯示
                    CurrSketchapadDraw.DrawMeshCollider.enabled = true;
                    DdDrawing.instance.DrawCourseStar();
                }

                if (Input.GetMouseButton(0))
                {
                    DdDrawing.instance.CreatStamp(mousePositionInworld, CurrSketchapadDraw, false);
                }
                if (Input.GetMouseButtonUp(0))
                {
                    // Reset so the next press starts a fresh stamp sequence.
                    DdDrawing.instance.stampFirst = true;

                    CurrSketchapadDraw.DrawMeshCollider.enabled = false;
                }
            }
        }

        // After the branches, so the Drawing branch still sees the release and disables the
        // collider before the state flips.
        if (Input.GetMouseButtonUp(0))
        {
            SetPlayerInputState(PlayerInputState.Normal);
        }
    }

    /// <summary>
    /// 確認當前作繪圖動作的Sketchapad物件
    /// </summary>
    private void SelectCurrSketchapadDraw()
    {
        // A press that hits nothing leaves the input state unchanged.
        GameObject obj = GetInputRayObj();

        if (obj != null)
        {
            if (obj.layer == 9 || obj.layer == 10)
            {
                //有選到桌面
                SetPlayerInputState(PlayerInputState.Drawing);
            }
            else
            {
                SetPlayerInputState(PlayerInputState.Normal);
            }
        }
    }

    private void SelectCurrStickerTran()
    {
        GameObject obj = GetInputRayObj();
        if (obj.layer == 10)
        {
            CurrStickerTran = obj.transform;
        }
        else
        {
            CurrStickerTran = null;
        }
    }
    //獲取點到物件(桌面)
    private GameObject GetInputRayObj()
    {
        // Three probes in priority order: layer 5, then layer 10 pads painted at the hit point,
        // then layer 9 as the fallback surface.
        Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        Vector2 mousePositionInworld = Camera.main.ScreenToWorldPoint(mousePos);
        Ray ray = new Ray(mousePositionInworld, new Vector3(0, 0, 100));

        //檢測模型
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000f, 1 << 5))
        {
            return hit.collider.gameObject;
        }

        //檢測模型
        Ray ray2 = new Ray(mousePositionInworld, new Vector3(0, 0, 100));
        RaycastHit hit2;
        // Each pass reads Sketchpad_A's alpha at the hit; when it is transparent and the collider
        // is in DdDrawing's list, that collider is disabled so the next cast reaches the pad
        // behind. E.g. UV (0.25, 0.5) on a 2048×1024 texture reads pixel (512, 512). Disabled
        // colliders stay off until mouse release.
        while (Physics.Raycast(ray2, out hit2, 1000f, 1 << 10))
        {
            //判斷製圖板有沒有畫色
            Sketchpad sketchpad = hit2.collider.GetComponentInChildren<Sketchpad>();
            Vector2 pixelUV = hit2.textureCoord;

            pixelUV.x *= sketchpad.Sketchpad_A.width;
            pixelUV.y *= sketchpad.Sketchpad_A.height;
            Color currColor = sketchpad.Sketchpad_A.GetPixel((int)pixelUV.x, (int)pixelUV.y);
            if(currColor.a>0)
            {
                return hit2.collider.gameObject;
            }
            for (int a = 0; a < DdDrawing.instance.allSketchpadColliders.Count; a++)
            {
                if (DdDrawing.instance.allSketchpadColliders[a] == hit2.collider)
                {
                    hit2.collider.enabled = false;

                }
                if (a == DdDrawing.instance.allSketchpadColliders.Count)
                {
                    break;
                }
            }

        }
        Ray ray3 = new Ray(mousePositionInworld, new Vector3(0, 0, 100));
        RaycastHit hit3;
        if (Physics.Raycast(ray3, out hit3, 1000f, 1 << 9))
        {
            return hit3.collider.gameObject;
        }
        return null;
    }

    private GameObject GetInputRayLineTexture()
    {
        Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        Vector2 mousePositionInworld = Camera.main.ScreenToWorldPoint(mousePos);
        Ray ray = new Ray(mousePositionInworld, new Vector3(0, 0, 100));

        RaycastHit hit;
        // Same pointer ray, but only layer 10 and within 100 units.
        if (Physics.Raycast(ray, out hit, 100f, 1 << 10))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    /// <summary>
    /// 設置遊玩狀態,更換狀態相應的改變UI
    /// </summary>
    public void SetPlayerInputState(PlayerInputState pis)
    {
        // Calls with the current state return early, so the animation only plays on a real
        // transition.
        if (playerInputState != pis)
        {
            playerInputState = pis;
        }
        else
        {
            return;
        }

        if (pis == PlayerInputState.Normal)
        {
            uiAinm["DoIn"].speed = 1;
            uiAinm.Play("DoIn");
        }
        else if (pis == PlayerInputState.Drawing)
        {
            // Played backward from time 0 the clip would end at once; when idle it is moved to its
            // end so the reverse runs fully. If still playing, it reverses from its current time.
            if (!uiAinm.isPlaying)
            {
                uiAinm["DoIn"].time = uiAinm["DoIn"].clip.length;
            }
            uiAinm["DoIn"].speed = -1;
            uiAinm.Play("DoIn");

        }
    }

    public void SetPlayerDrawState(int value)
    {
        // Values 0, 1 and 4 all select Paint; a value outside 0–4 leaves the draw state unchanged
        // but still updates the scroll view and clears eraserOpen and printing.
        switch (value)
        {
            case 0:
                playerDrawState = PlayerDrawState.Paint;
                break;
            case 1:
                playerDrawState = PlayerDrawState.Paint;
                break;
            case 2:
                playerDrawState = PlayerDrawState.Stamp;
                break;
            case 3:
                playerDrawState = PlayerDrawState.Sticker;
                break;
            case 4:
                playerDrawState = PlayerDrawState.Paint;
                break;
        }
        DrawGameUI.instance.SelectScrollRect(value);
        DdDrawing.instance.eraserOpen = false;
        DdDrawing.instance.printing = false;
    }


    /// <summary>
    /// 觸碰旋轉縮放貼圖區(使用remoteTran跟)
    /// </summary>
    /// <param name="tran"></param>
    private void TouchInput(Transform tran)
    {
        // Read before the touch check, so DrawCourse must hold at least one entry whenever sticker
        // input runs.
        string currDrawCourey = DdDrawing.instance.DrawCourse[DdDrawing.instance.DrawCourse.Count - 1];
        if (Input.touchCount <= 0)
        {
            return;
        }
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            Vector2 position = touch.deltaPosition;
            Vector2 mousePositionInworld = Camera.main.ScreenToWorldPoint(position);
            // Touch movement is scaled by 0.05; a delta of (10, −4) moves by (0.5, −0.2). The move
            // is kept only if a ray along +z from the new spot first hits something tagged
            // FreeDrawEdit.
            Vector3 pos = new Vector3(tran.position.x + position.x * 0.05f, tran.position.y + position.y * 0.05f, tran.position.z);
            Ray ray = new Ray(pos, new Vector3(0, 0, 100));

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000f))
            {
                if (hit.collider.CompareTag("FreeDrawEdit"))
                {
                    tran.position = pos;
                    // Appends local position, scale and Euler angles as nine values separated by
                    // "*" and ended by ","; invariant culture keeps a point as the decimal
                    // separator on every locale.
                    currDrawCourey = currDrawCourey + tran.localPosition.x.ToString(CultureInfo.InvariantCulture) + "*" + tran.localPosition.y.ToString(CultureInfo.InvariantCulture) + "*" + tran.localPosition.z.ToString(CultureInfo.InvariantCulture) + "*" + tran.localScale.x.ToString(CultureInfo.InvariantCulture) + "*" + tran.localScale.y.ToString(CultureInfo.InvariantCulture) + "*" + tran.localScale.z.ToString(CultureInfo.InvariantCulture) + "*" + tran.localEulerAngles.x.ToString(CultureInfo.InvariantCulture) + "*" + tran.localEulerAngles.y.ToString(CultureInfo.InvariantCulture) + "*" + tran.localEulerAngles.z.ToString(CultureInfo.InvariantCulture) + ",";
                    DdDrawing.instance.DrawCourse[DdDrawing.instance.DrawCourse.Count - 1] = currDrawCourey;
                    DBG.DEBUG_MSG("mo" + currDrawCourey);

                }

            }
            return;
        }
        // 获取第一个触点信息
        Touch newTouch1 = Input.GetTouch(0);
        // 获取第二个触点信息
        Touch newTouch2 = Input.GetTouch(1);
        //检查第二个触点状态
        if (newTouch2.phase == TouchPhase.Began)
        {
            // When the second finger lands only a baseline is stored; scaling and rotation start
            // next frame.
            oldTouch2 = newTouch2;//存储第二个触点信息
            oldTouch1 = newTouch1;//存储第一个触点信息
            return;
        }
        //计算第二个触点相对第一个的偏移量
        float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
        //计算第二个触点相对第一个的偏移量
        float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);
        //计算偏移量之差
        float offset = newDistance - oldDistance;
        //计算缩放比例
        float scaleFactor = offset / 1000;
        //缩放模型，使用模型自己的缩放比例+缩放比例
        Vector3 localScale = tran.localScale;
        // E.g. fingers moving from 200 to 300 pixels apart add 0.1 to x and y scale; z is
        // untouched.
        Vector3 scale = new Vector3(localScale.x + scaleFactor,
        localScale.y + scaleFactor, localScale.z);
        //设置缩放上下限
        if (scale.x > 0.1f && scale.x < 1f)
        {
            // A scale reaching 0.1 or 1 is rejected, not clamped, so the sticker keeps its
            // previous size.
            tran.localScale = scale;
        }

        Vector2 oldV2 = oldTouch2.position - oldTouch1.position;
        Vector2 newV2 = newTouch2.position - newTouch1.position;
        //用结果计算出旋转的角度
        float eulerAngles = Vector2.Angle(newV2, oldV2);
        // Vector2.Angle is unsigned; the sign of the cross product's z gives the turn direction.
        eulerAngles *= Mathf.Sign(Vector3.Cross(oldV2, newV2).z);
        tran.Rotate(new Vector3(0, 0, eulerAngles));
        currDrawCourey = currDrawCourey + tran.localPosition.x.ToString(CultureInfo.InvariantCulture) + "*" + tran.localPosition.y.ToString(CultureInfo.InvariantCulture) + "*" + tran.localPosition.z.ToString(CultureInfo.InvariantCulture) + "*" + tran.localScale.x.ToString(CultureInfo.InvariantCulture) + "*" + tran.localScale.y.ToString(CultureInfo.InvariantCulture) + "*" + tran.localScale.z.ToString(CultureInfo.InvariantCulture) + "*" + tran.localEulerAngles.x.ToString(CultureInfo.InvariantCulture) + "*" + tran.localEulerAngles.y.ToString(CultureInfo.InvariantCulture) + "*" + tran.localEulerAngles.z.ToString(CultureInfo.InvariantCulture) + ",";
        DdDrawing.instance.DrawCourse[DdDrawing.instance.DrawCourse.Count - 1] = currDrawCourey;
        // Each frame applies only the change since this baseline.
        oldTouch1 = newTouch1;
        oldTouch2 = newTouch2;

    }
}
