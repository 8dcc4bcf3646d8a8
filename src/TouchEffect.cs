/*
 * Shows an effect object that follows the pointer while a finger is down, positioned through the
 * camera on this object. Awake keeps the first instance's parent across scene loads and destroys
 * the parents of later ones. Update creates the effect on the first touch frame, moves it on later
 * frames, and schedules its destruction half a second after touches end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TouchEffect : MonoBehaviour
{
    public GameObject effectTouch;//这个是触摸更新点击的物体
    public bool dontDestroy=true;
    //了摸过屏幕后产生的小球
    GameObject _touchGO;
    /// <summary>
    /// Holds the first instance registered in Awake and decides whether later parents are
    /// destroyed.
    /// </summary>
    static TouchEffect _instance;

    void Awake()
    {

        // With dontDestroy off, this instance neither registers nor survives scene loads.
        if (!dontDestroy)
        {
            return;
        }

        if (_instance != null)//避免在场景之间重复产生相同的Camera
        {
            this.gameObject.transform.parent.gameObject.SetActive(false);
            Destroy(this.gameObject.transform.parent.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject.transform.parent.gameObject);
            _instance = this;
                      
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)  //若有用户的点击
        {
            if (_touchGO)
            {
                Vector3 vec = this.gameObject.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
                // Only x and y follow the pointer; z is fixed at 5.
                vec = new Vector3(vec.x, vec.y, 5);
                _touchGO.transform.position = vec;

            }
            else //第一次触摸游戏对象Instance指向Null
            {

                CreateTouchGO();
            }
        }

        if (Input.touchCount <= 0 && this._touchGO != null)
        {
            StartCoroutine(DestroyTouchGO(this._touchGO, 0.5f));
        }

    }

    void CreateTouchGO()
    {
        // The size is matched to the main camera, the depth is set 10 above it, and TransparentFX
        // is removed from the main camera's culling mask.
        this.gameObject.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
        this.gameObject.GetComponent<Camera>().depth = Camera.main.depth + 10;
        Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("TransparentFX"));
        
        Vector3 vec = this.gameObject.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        vec = new Vector3(vec.x, vec.y, 5);
        effectTouch.transform.position=vec;

        _touchGO = (GameObject)Instantiate(effectTouch);
        _touchGO.transform.parent = this.gameObject.transform;
        _touchGO.transform.position = vec;
        _touchGO.SetActive(true);
    }

    IEnumerator DestroyTouchGO(GameObject go, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Destroy(go);
        // This clears only the local parameter; _touchGO then compares equal to null through
        // Unity's destroyed-object check.
        go = null;
    }
}
