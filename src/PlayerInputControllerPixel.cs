/*
 * Turns mouse input into pixel drawing each frame. A left-button press over something on layer 8
 * or 5 sets the input state: a layer-8 hit switches to Drawing, and any other hit switches to
 * Normal. A press over nothing leaves the state as it was. While the state is Drawing and the draw
 * mode is Paint, holding the button sends the cursor's world position to
 * DdDrawingPixel.instance.DoPixelDraw on every frame. Start selects Paint through
 * SetPlayerDrawState(1).
 */
using UnityEngine;

public class PlayerInputControllerPixel : MonoBehaviour
{
    public PlayerInputStatePixel playerInputState;
    public PlayerDrawStatePixel playerDrawState;

    public Animation uiAinm;
    public Transform currLineTexture;

    // Use this for initialization
    void Start()
    {
        SetPlayerDrawState(1);
    }
	
    // Update is called once per frame
    void Update()
    {
        Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // Camera.main converts the cursor to world space, and assigning the result to a Vector2
        // drops z.
        Vector2 mouseP = Camera.main.ScreenToWorldPoint(mousePos);
        // GetInputRayObj is called twice here, and each call casts a fresh ray from the current
        // cursor.
        if (Input.GetMouseButtonDown(0) && GetInputRayObj() != null)
        {

            if (GetInputRayObj().layer == 8)
            {
                SetPlayerInputState(PlayerInputStatePixel.Drawing);
            }
            else
            {
                SetPlayerInputState(PlayerInputStatePixel.Normal);
            }
        }

        switch (playerInputState)
        {
            case PlayerInputStatePixel.Normal:
                break;
            case PlayerInputStatePixel.Drawing:
                switch (playerDrawState)
                {
                    case PlayerDrawStatePixel.Paint:
                        if (Input.GetMouseButton(0))
                        {
                            DdDrawingPixel.instance.DoPixelDraw(mouseP);
                        }
                        break;
                    case PlayerDrawStatePixel.LineT:
                        break;
                }
                break;
        }
    }
    GameObject GetInputRayObj()
    {
        Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        Vector2 mouseP = Camera.main.ScreenToWorldPoint(mousePos);

        // The Vector2 widens to a Vector3 with z 0, so the ray starts at the cursor's world x,y
        // and points along +z.
        Ray ray = new Ray(mouseP, new Vector3(0, 0, 100));

        RaycastHit hitinfo;
        // The mask 1 << 8 | 1 << 5 is 256 + 32 = 288, so only colliders on layers 8 and 5 within
        // 100 units count as hits.
        if (Physics.Raycast(ray, out hitinfo, 100, 1 << 8 | 1 << 5))
        {
            return hitinfo.collider.gameObject;
        }
        return null;
    }
    GameObject GetInputRayLineTexture()
    {
        Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        Vector2 mouseP = Camera.main.ScreenToWorldPoint(mousePos);

        Ray ray = new Ray(mouseP, new Vector3(0, 0, 100));

        RaycastHit hitinfo;
        // Unlike GetInputRayObj, this checks only layer 9 (mask 512).
        if (Physics.Raycast(ray, out hitinfo, 100, 1 << 9))
        {
            return hitinfo.collider.gameObject;
        }
        return null;

    }

    #region 输入状态相关方法
    public void SetPlayerInputState(PlayerInputStatePixel pis)
    {
        // Returns early when the state is unchanged, so the switch below runs only on a real
        // transition.
        if (playerInputState != pis)
        {
            playerInputState = pis;
        }
        else
        {
            return;
        }
        switch (pis)
        {
            case PlayerInputStatePixel.Normal:
                break;
            case PlayerInputStatePixel.Drawing:
                break;
        }
    }
    #endregion

    #region 绘制方式相关
    public void SetPlayerDrawState(int value)
    {
        // Values 0 and 1 both select Paint, 2 selects LineT, and any other value keeps the current
        // mode.
        switch (value)
        {
            case 0: playerDrawState = PlayerDrawStatePixel.Paint; break;
            case 1: playerDrawState = PlayerDrawStatePixel.Paint; break;
            case 2: playerDrawState = PlayerDrawStatePixel.LineT; break;
        }
    }
    #endregion

    public void CreatNewLineTexture(int id)
    {
        // The id is appended to the resource path, so id 3 loads LineTexture3. If no prefab exists
        // there, Resources.Load returns null and Instantiate throws.
        GameObject go = (GameObject)Instantiate((GameObject)Resources.Load("Perfabs/LineTextures/LineTexture" + id, typeof(GameObject)), new Vector3(0, 0, 7.5f), new Quaternion());
        // Only the latest instance is kept; earlier ones are no longer referenced here.
        currLineTexture = go.transform;
    }
}
