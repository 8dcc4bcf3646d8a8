/*
 * Serves as the tree hub screen, opening the tree hole, wish pool and exhibition windows or
 * returning to the main scene. MoveCameraScences pans CameraScences vertically by mouse or touch
 * drag within a fixed range, tracking the last pointer world position in oldPos. Start calls
 * MainYindaoAudio on the YoyoYindao component of the "YindaoAudio" object, passing 7 and false.
 */
using UnityEngine;

public class UImmzMainTree : UIBase
{
    public Transform CameraScences;
    Vector3 oldPos = Vector3.zero;

	// Use this for initialization
	void Start ()
    {
        GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(7, false);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
    /// <summary>
    /// 场景的移动
    /// </summary>
    public void MoveCameraScences()
    {
        // It reads this frame's pointer state, so it has to be called every frame to follow a
        // drag.
        if(Input.GetMouseButtonDown(0))
        {
            oldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButton(0))
        {
            //这是移动偏移量 Vector3不会去跟随CameraPos.transform.position的值变化而变化
            Vector3 offserPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - oldPos;
            // A move is applied only if the new y stays within -30 to 0; otherwise it is skipped,
            // not clamped. From y -5, an offset of -3 moves to -8, but from -29 the same offset
            // leaves the camera in place.
            if(CameraScences.position.y+offserPos.y<=0)
            {
                if (CameraScences.position.y + offserPos.y >= -30)
                {
                    Debug.Log(CameraScences.position.y + offserPos.y);
                    Debug.Log(CameraScences.localPosition);
                    CameraScences.position = CameraScences.position + new Vector3(0, offserPos.y, 0);
                }
            }
            // oldPos is reset each frame, so each offset covers only the movement since the
            // previous frame.
            oldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButtonUp(0))
        {
            oldPos = Vector3.zero;
        }
    }

    public void BtnTreeHoleOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UImmzTreeHole");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("umengEvent", "TreeHole");
    }
    public void BtnWishPoolOnClick ()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UImmzWishPool");
    }
    public void BtnExhibitionAreaOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UImmzExhibitionArea");
    }
    public void BtnReturnOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIMainScene");
    }
}
