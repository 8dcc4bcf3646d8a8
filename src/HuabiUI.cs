/*
 * Handles the buttons of a drawing screen: return, AR toggle, confirmation panels and a
 * screenshot. Awake sets the static instance. Start reads the stored jianbihuaARKey value and sets
 * ARKey to its opposite, then calls BtnARControl, which flips it back, updates the On/Off images
 * and saves the value again. Return either goes back through RPGPoolManager or loads another
 * scene, depending on Melrovik_ChooseAR.instance.BtnReturnKind. Panels are found by child name and
 * switched on or off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HuabiUI : MonoBehaviour
{
    public static bool ARKey = true;

    public static HuabiUI instance;
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The default of 1 means that on a first run ARKey ends up true and the On image is shown.
        if (PlayerPrefs.GetInt("jianbihuaARKey", 1) == 1)
        {
            ARKey = false;
            BtnARControl();
        }
        else
        {
            ARKey = true;
            BtnARControl();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void BtnReturnOnClick()
    {
        if (!Melrovik_ChooseAR.instance.BtnReturnKind)
        {
            ReadScenes("Huayuan");
        }
        else
        {
            // This is the same scene string that SceneName.Jianbihua holds.
            SceneManager.LoadScene("MEADOW#NOSOURCE");
        }
    }

    public void ReadScenes(string name)
    {
        RPGPoolManager.Instance.BackHuazuozhanshiqu();
    }

    public void OpenAndCloseARReturnSure(bool open)
    {
        transform.Find("ARReturnSure").gameObject.SetActive(open);
    }
    public void BtnSureOnClick()
    {
        OpenAndCloseARReturnSure(false);
        // Needs an object named "GUI" carrying Melrovik_ChooseAR.
        GameObject test = GameObject.Find("GUI");
        Melrovik_ChooseAR test1 = test.GetComponent<Melrovik_ChooseAR>();
        test1.ChooseAR();
    }
    //简笔画界面中的截屏
    public void ShootScreen()
    {
        // Every animation in Melrovik_ChooseAR.objAnimations is stopped before AllSimpleDrawFinish
        // runs.
        foreach (Animation anim in Melrovik_ChooseAR.instance.objAnimations)
        {
            anim.Stop();
        }
        SimpleDrawSS.instance.AllSimpleDrawFinish();
    }
    IEnumerator ShootScreenIE()
    {
        // Waiting until the end of the frame lets ReadPixels copy the finished screen into a
        // screen-sized RGB texture, which HuazuoManage receives with the jianbihua tag.
        yield return new WaitForEndOfFrame();
        Rect rec = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D screenShot = new Texture2D((int)rec.width, (int)rec.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rec, 0, 0);
        screenShot.Apply();
        HuazuoManage.Instance.ChangeScne(screenShot, null, UIhuozuozhanshiqu.ETagType.jianbihua);
    }

    public void BtnARControl()
    {
        if (ARKey)
        {
            ARKey = false;
            transform.Find("BtnAR/ImgAROn").gameObject.SetActive(false);
            transform.Find("BtnAR/ImgAROff").gameObject.SetActive(true);
            // Stores 0 here and 1 in the other branch, matching the check in Start.
            PlayerPrefs.SetInt("jianbihuaARKey", 0);
        }
        else
        {
            ARKey = true;
            transform.Find("BtnAR/ImgAROn").gameObject.SetActive(true);
            transform.Find("BtnAR/ImgAROff").gameObject.SetActive(false);
            PlayerPrefs.SetInt("jianbihuaARKey", 1);
        }
    }
    public void OpenAndCloseDeleteAttention(bool open)
    {
        transform.Find("DeleteAttention").gameObject.SetActive(open);
    }
    public void BtnDeleteSureOnClick()
    {
        OpenAndCloseDeleteAttention(false);
    }

    public void BtnOpenAndCloseLoginAttention(bool open)
    {
        transform.Find("LoginAttention").gameObject.SetActive(open);

    }
}
