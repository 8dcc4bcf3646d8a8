using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Yibu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(StarIE());
    }

    // Update is called once per frame
    void Update()
    {

    }
    public IEnumerator StarIE()
    {
        var ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MEADOW#NOSOURCE");
        // With activation off, Unity holds the load at 0.9 until the flag is set true again below.
        ao.allowSceneActivation = false;

        Debug.Log("开始读取");
        int ss = 0;
        while (true)
        {
            yield return Time.deltaTime;
            if (++ss % 1 == 0)
            {
                Debug.Log("读取进度：" + ao.progress);
            }
            // Progress stops at 0.9 while activation is off, so a test for 1.0 would never pass.
            if (ao.progress >= 0.9f)
            {
                Debug.Log("读取完成");
                yield return new WaitForEndOfFrame();
                break;
            }
        }

        Debug.Log("开始跳转");/////////////////切换场景
        // Lets the loaded scene replace the current one.
        ao.allowSceneActivation = true;
    }

}
