/*
 * Instantiates UI prefabs and tracks the current page in LastUIBase. Init must run first, because
 * it fills the list of paths that need network and a login token. A depth-0 request while a page
 * is showing is first diverted to the UIInterim transition window. It opens the target itself
 * later, after the loading flag is set. Windows are parented either under a "ButtonUI" object or
 * under the CameraManage camera for the requested depth.
 */
using UnityEngine;

public class UIManager : CSingleton<UIManager>
{
    private UIBase lastUIBase;

    public UIBase LastUIBase
    {
        get { return lastUIBase; }
        set { lastUIBase = value; }
    }
    public GameObject root;
    string[] m_strsNoLogin;
    public void Init()
    {
        m_strsNoLogin = new string[] { "UI/UIyouyoudiantang", "UIgonggao", "UI/UIhuazuozhanshiqu", "UIgerenxinxi", "UI/UIactivezhanqu", "UImmzMainTree", "UIShop", "UINeedPay" };
    }

    public GameObject OpenWindowBase(string path, bool isDetroy = true, bool isChangeScne = false, EUIDepth depth = EUIDepth.UI)
    {
       
        // A listed path is refused with a reminder when there is no network, and with a login
        // prompt when there is no token; in both cases null is returned.
        for (int i = 0; i < m_strsNoLogin.Length; i++)
        {
            if (path == m_strsNoLogin[i])
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    UIReminder.kind = ReminderKind.NoWifi;
                    PopWindow("UIReminder");
                    return null;
                }
                if (string.IsNullOrEmpty(CSingleton<HttpNetWorkMgr>.Instance.m_strToken))
                {
                    PopWindow("UItishidenglu");
                    return null;
                }
            }
        }
        // The first depth-0 call records the target and the current page, pops UIInterim, sets
        // loading and returns null. A later call made while loading is true skips this branch and
        // clears loading at the end.
        if (LastUIBase != null && UIInterim.loading == false && depth == 0)
        {
            UIInterim.uiPath = path;
            UIInterim.lastUIBase = LastUIBase;
            PopWindow("UIInterim");
            UIInterim.loading = true;
            return null;
        }

        GameObject obj;
        // When "ButtonUI" exists, windows go under it at a fixed 0.42 scale; otherwise they go
        // under the camera in m_allUI at index (int)depth.
        if (GameObject.Find("ButtonUI") != null)
        {
            obj = RPGPoolManager.Instance.CreateAsset(path);
            root = GameObject.Find("ButtonUI");
            obj.transform.SetParent(root.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = new Vector3(0.42f / 1, 0.42f / 1, 0.42f / 1);
            if (obj.GetComponent<AnchorWidget>() != null)
            {
                obj.GetComponent<AnchorWidget>().enabled = false;
            }
            UIBase b = obj.GetComponent<UIBase>();
            if (b == null)
            {
                DBG.ERROR_MSG("UI上面没有挂载脚本");
            }

            // In this branch, LastUIBase is replaced on a destroying open only when a previous
            // page existed; the camera branch replaces it whenever isDetroy is true.
            if (isDetroy && LastUIBase != null)
            {
                LastUIBase.DisAppear();
                LastUIBase = b;
            }
            if (isChangeScne)
            {
                LastUIBase = b;
            }
        }
        else
        {
            obj = RPGPoolManager.Instance.CreateAsset(path);
            root = CSingleton<CameraManage>.Instance.m_allUI[(int)depth];
            if (depth != 0)
            {
                // Every window at a non-zero depth has its whole hierarchy moved to layer 20.
                SetLayer(obj.transform, 20);
            }
            if (root != null)
            {
                obj.transform.SetParent(root.transform);
            }

            obj.transform.localPosition = Vector3.zero;
            obj.AddComponent<UIAdapter>();
            UIBase b = obj.GetComponent<UIBase>();
            if (b == null)
            {
                DBG.ERROR_MSG("UI上面没有挂载脚本");
            }

            if (isDetroy)
            {
                if (LastUIBase != null)
                {
                    LastUIBase.DisAppear();
                }
                LastUIBase = b;
            }
            if (isChangeScne)
            {
                LastUIBase = b;
            }
        }
        if (UIInterim.loading)
        {
            UIInterim.loading = false;
        }
        return obj;
    }

    public void OpenWindow(string path)
    {
        OpenWindowBase(path);
    }

    public GameObject PopWindow(string path)
    {
        // Opens an overlay at the First depth without dismissing the current page or changing
        // LastUIBase.
        GameObject obj = OpenWindowBase(path, false, false, EUIDepth.First);
        return obj;
    }

    public GameObject LoadPanel(string path, Transform parent)
    {
        GameObject obj = RPGPoolManager.Instance.CreateAsset(path);
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return obj;
    }


    /// <summary>
    /// Recurses into the children before setting the layer on t itself, so the entire subtree ends
    /// up on the given layer.
    /// </summary>
    public void SetLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            SetLayer(child, layer);
        }
        t.gameObject.layer = layer;
    }
}
