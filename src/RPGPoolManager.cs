/*
 * Provides shared Resources loading, prefab instantiation, scene switching and head and sex icon
 * lookup. Its object also hosts coroutines for singletons that are not MonoBehaviours. m_strCurUI
 * names the page GameManager opens after the main scene loads. Instance finds or creates an object
 * called "Manager".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RPGPoolManager : MonoBehaviour {

    public string m_strCurUI = "UI/UIMainScene";


    public AsyncOperation asyncOperation;

    public string m_strCurSceneName;
    private static RPGPoolManager instance;

    /// <summary>
    /// A new component is added to any found "Manager" object rather than reusing one already on
    /// it. DontDestroyOnLoad is applied only when the object is newly created here.
    /// </summary>
    public static RPGPoolManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("Manager");
                if (go == null)
                {
                    go = new GameObject("Manager");
                    DontDestroyOnLoad(go);
                }
                instance = go.AddComponent<RPGPoolManager>();
            }

            return instance;
        }
    }

    public void Init()
    {

    }

    #region 资源加载
    /// <summary>
    /// 加载资源一个
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public T LoadAsset<T>(string path) where T : Object
    {
        // Resources.Load returns null for a missing path; the error is logged and the caller
        // receives null.
        T newT = Resources.Load<T>(path);
        if (newT == null)
        {
            DBG.ERROR_MSG(path + "  路径错误");
        }
        return newT;
        
    }



    /// <summary>
    /// 加载资源包中所有的资源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public T[] LoadAllAseet<T>(string path) where T : Object
    {
        T[] t = Resources.LoadAll<T>(path);
        return t;
    }
    #endregion

    #region 资源实例化
    /// <summary>
    /// 生成一个对象
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject CreateAsset(string path)
    {
        return GameObject.Instantiate(LoadAsset<GameObject>(path));
    }
    #endregion

    /// <summary>
    /// 换场景
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="IsShowLoading"></param>
    public void ChangeScene(string sceneName, bool IsShowLoading = false)
    {
        // With the loading screen, only the scene name is stored, for the loading window to use,
        // and nothing is loaded here. Otherwise unused assets are released and a collection is
        // forced before a synchronous load.
        if (IsShowLoading)
        {
            m_strCurSceneName = sceneName;
            CSingleton<UIManager>.Instance.PopWindow("UILoading");
        }
        else
        {
            //同步方案
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            SceneManager.LoadScene(sceneName);
        }
    }
    /// <summary>
    /// 回到做战士
    /// </summary>
    public void BackHuazuozhanshiqu()
    {
        // LoadScene completes on the next frame, so m_strCurUI is already set when the new scene's
        // GameManager reads it in StartIE.
        ChangeScene("1_main", false);
        m_strCurUI = "UI/UIyouyouhuayuan";
    }

    /// <summary>
    /// 获取用户头像
    /// </summary>
    public Texture GetHead(string headID)
    {
        Texture texture;
        // "" and "0" both map to HeadIcon/1; an id such as "7" with no texture logs an error and
        // also falls back to HeadIcon/1.
        if (string.IsNullOrEmpty(headID) || headID == "0")
        {
            texture = LoadAsset<Texture>("HeadIcon/" + 1);
        }
        else
        {
            texture = LoadAsset<Texture>("HeadIcon/" + headID);
        }
        if (texture == null)
        {
            texture = LoadAsset<Texture>("HeadIcon/" + 1);
        }
        return texture;
    }
    public Sprite GetSex(int sexID)
    {
       return LoadAsset<Sprite>("SexBtn/" + sexID);
    }
}
