/*
 * Counts down a play-time limit in a component kept across scenes, and after it expires pops the
 * UIPatriarchControl window with its Return child hidden. Only the first instance to start loads
 * the limit from PlayerPrefs and copies it into webTimer.
 */
using UnityEngine;

public class TimeCal : MonoBehaviour
{
    /// <summary>
    /// The default is thirty minutes in seconds, 30 * 60 = 1800.
    /// </summary>
    public static float timer = 30 * 60;

    static bool isNotice = false;
    public static float webTimer = 0;

    void Start()
    {
        if (!isNotice)
        {
            DontDestroyOnLoad(this);
            isNotice = true;
            if (PlayerPrefs.GetInt("NoTime") == 22)
            {
                // ProtectTime is stored in minutes; for example, 20 gives 1200 seconds.
                timer = PlayerPrefs.GetInt("ProtectTime") * 60;
            }
            webTimer = timer;
        }

    }

    // Update is called once per frame
    void Update()
    {
        timer-=Time.deltaTime;
        if(timer<=0)
        {
             
            // Checked every frame once the timer is at or below zero; it is skipped while any of
            // these objects exist or NoTime is 11.
            if(!GameObject.Find ("UIPatriarchControl(Clone)") && !GameObject.Find ("yangjiejie") && !GameObject.Find ("MainSceneObject")&& !GameObject.Find ("MySketchpads")&& PlayerPrefs.GetInt("NoTime") != 11)
            {
                Debug.Log(Mathf.FloorToInt(timer));
                PlayerPrefs.SetInt("lock",11);
                CSingleton<UIManager>.Instance.PopWindow("UIPatriarchControl").transform.Find("Return").gameObject.SetActive(false);
            }
            
        }
    }
}
