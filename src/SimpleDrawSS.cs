/*
 * Captures the drawing canvas as a screenshot and passes it on for publishing. AllSimpleDrawFinish
 * finds the canvas's screen rectangle by probing the collider tagged FreeDrawEdit with raycasts.
 * Jietu then reads those pixels from a frame rendered with testUI's parent hidden, shows them on
 * testFinish and hands them to HuazuoManage.ChangeScne, which loads the publish scene. Awake sets
 * the static instance so other objects can call in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 简笔画截图功能
/// </summary>
public class SimpleDrawSS : MonoBehaviour
{
    public Transform MainSceneObject;
    public Texture2D finishTexture;
    public Material testFinish;
    public Rect testRect;
    public GameObject testUI;
    public static SimpleDrawSS instance;

    void Awake()
    {
        // Each Awake overwrites this, so it refers to the most recently woken instance.
        instance = this;
    }

	// Update is called once per frame
	void Update ()
    {
     
    }

    /// <summary>
    /// 有AR功能的简单绘画画布截图
    /// </summary>
    public void AllSimpleDrawFinish()
    {
        // Every probe starts at z=-1200 and points along +z, so the first ray only hits if the
        // canvas covers world x=0, y=0 in front of that point.
        Vector3 startPoint = new Vector3(0, 0, -1200);
        // These are Vector2, so z is dropped; each probe rebuilds z as -1200.
        Vector2 pointLeft  = startPoint;
        Vector2 pointRight = startPoint;
        Vector2 pointDown  = startPoint;
        Vector2 pointUp    = startPoint;

        // The screen edges also start at (0,0). If the first ray misses or hits another tag, they
        // stay there and the rect below has zero size.
        Vector2 screenLeft  = startPoint;
        Vector2 screenRight = startPoint;
        Vector2 screenDown  = startPoint;
        Vector2 screenUp    = startPoint;

        Ray rayDown = new Ray(startPoint, new Vector3(0, 0, 100));
        Debug.DrawRay(startPoint, new Vector3(0, 0, 100), Color.green);
        RaycastHit hit;
        if (Physics.Raycast(rayDown, out hit))
        {
            if (hit.collider.CompareTag("FreeDrawEdit"))
            {
                //第一步：获得左侧边界
                for (int i = 0; i < 1000; i++)
                {

                    // Steps 5 world units per probe for up to 1000 probes (5000 units), and the
                    // last probe that still hits FreeDrawEdit gives the edge. Example: for a
                    // canvas spanning x=-300 to 300, probes hit from -5 to -300 (60 steps) and
                    // miss at -305, so screenLeft comes from the hit at -300.
                    Vector3 rayTemp = new Vector3(pointLeft.x - 5, pointLeft.y, -1200);
                    Ray rayTempRaycast = new Ray(rayTemp, new Vector3(0, 0, 100));
                    RaycastHit hitTemp;
                    if (Physics.Raycast(rayTempRaycast, out hitTemp) && hitTemp.collider.CompareTag("FreeDrawEdit"))
                    {
                        pointLeft = rayTemp;
                        // The hit point is converted to screen pixels, not the ray origin.
                        screenLeft = Camera.main.WorldToScreenPoint(hitTemp.point);
                    }
                    else
                    {
                        break;
                    }
                }

                //第二步：获得右侧边界
                for (int i = 0; i < 1000; i++)
                {

                    // Same stepping as the left edge, toward +x.
                    Vector3 rayTemp = new Vector3(pointRight.x + 5, pointRight.y, -1200);
                    Ray rayTempRaycast = new Ray(rayTemp, new Vector3(0, 0, 100));
                    RaycastHit hitTemp;
                    if (Physics.Raycast(rayTempRaycast, out hitTemp) && hitTemp.collider.CompareTag("FreeDrawEdit"))
                    {
                        pointRight = rayTemp;
                        screenRight = Camera.main.WorldToScreenPoint(hitTemp.point);
                    }
                    else
                    {
                        break;
                    }
                }

                //第三步：获得下方边界
                for (int i = 0; i < 1000; i++)
                {

                    // Same stepping, toward -y.
                    Vector3 rayTemp = new Vector3(pointDown.x , pointDown.y-5, -1200);
                    Ray rayTempRaycast = new Ray(rayTemp, new Vector3(0, 0, 100));
                    RaycastHit hitTemp;
                    if (Physics.Raycast(rayTempRaycast, out hitTemp) && hitTemp.collider.CompareTag("FreeDrawEdit"))
                    {
                        pointDown = rayTemp;
                        screenDown = Camera.main.WorldToScreenPoint(hitTemp.point);
                    }
                    else
                    {
                        break;
                    }
                }

                //第四步：获得上方边界
                for (int i = 0; i < 1000; i++)
                {

                    // Same stepping, toward +y.
                    Vector3 rayTemp = new Vector3(pointUp.x , pointUp.y + 5, -1200);
                    Ray rayTempRaycast = new Ray(rayTemp, new Vector3(0, 0, 100));
                    RaycastHit hitTemp;
                    if (Physics.Raycast(rayTempRaycast, out hitTemp) && hitTemp.collider.CompareTag("FreeDrawEdit"))
                    {
                        pointUp = rayTemp;
                        screenUp = Camera.main.WorldToScreenPoint(hitTemp.point);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        Debug.Log(pointLeft + " " + pointRight);

        // Uses only x from the left and right hits and y from the down and up hits, all measured
        // along the two lines through the origin. Example: left.x=100, right.x=700, down.y=50,
        // up.y=450 gives a 600 by 400 rect at (100,50).
        Rect rectTemp = new Rect(screenLeft.x, screenDown.y, screenRight.x - screenLeft.x, screenUp.y - screenDown.y);

        Debug.Log(rectTemp);

        // Runs as a coroutine because ReadPixels has to wait for the end of the frame.
        StartCoroutine(Jietu(rectTemp));

    }    


    public  IEnumerator Jietu(Rect rect)
    {

        // Hides testUI's parent so the next rendered frame has no UI over the canvas.
        testUI.transform.parent.gameObject.SetActive(false);

        // Waiting for end of frame makes the framebuffer hold the finished frame drawn without the
        // hidden UI.
        yield return new WaitForEndOfFrame();
        // Reactivating here does not affect the captured pixels, because this frame has already
        // rendered.
        testUI.transform.parent.gameObject.SetActive(true);
        // Width and height are truncated to ints, so 600.8 becomes 600; RGB24 has no alpha
        // channel.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // Copies the given screen rect into the texture, starting at texture pixel (0,0).
        screenShot.ReadPixels(rect, 0, 0);
        // Apply uploads the read pixels so testFinish can display them.
        screenShot.Apply();
        testFinish.mainTexture = screenShot;


        // No track string is passed; the texture is stored with the jianbihua tag for the publish
        // scene.
        HuazuoManage.Instance.ChangeScne(screenShot, null, UIhuozuozhanshiqu.ETagType.jianbihua);
    }
}
