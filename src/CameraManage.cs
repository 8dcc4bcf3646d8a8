/*
 * Builds the UI cameras. Init empties m_allUI, creates the TwoCamera asset and then m_nCount UI
 * prefabs through CreatUI. Each copy's camera gets a depth equal to its index and clears only
 * depth, so later copies draw on top. Index 0 renders layer 5, and any other index renders layer
 * 19 + index. UIManager moves the copy's objects onto the same layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManage : CSingleton<CameraManage>
{
    Camera m_camera;
    public int m_nCount = 2;
    public List<GameObject> m_allUI = new List<GameObject>();
    public void Init()
    {
        m_allUI.Clear();
        GameObject obj = RPGPoolManager.Instance.CreateAsset("TwoCamera");
        m_camera = obj.GetComponent<Camera>();
        for (int i = 0; i < m_nCount; i++)
        {
            CreatUI(i);
        }
    }

    public void CreatUI(int index)
    {
        GameObject obj = RPGPoolManager.Instance.CreateAsset("UI");
        m_allUI.Add(obj);
        Camera ca = obj.transform.Find("Camera").GetComponent<Camera>();
        ca.depth = index;
        ca.clearFlags = CameraClearFlags.Depth;
        obj.name = "Camera" + index;
        if (index == 0)
        {
            ca.cullingMask = 1 << 5;
            CSingleton<UIManager>.Instance.SetLayer(obj.transform, 5);
        }
        else
        {
            // Example: index 1 gives layer 20 and index 2 gives layer 21.
            int layer = 19 + index;
            ca.cullingMask = 1 << layer;
            CSingleton<UIManager>.Instance.SetLayer(obj.transform, layer);
        }
    }

    /// <summary>
    /// UI的obj都放在第13层
    /// 设置两个相机，第一个相机拍摄此层，让UI3D模型显示，一个拍平面层
    /// UI正常都在最上层，所以放此层的UI不会有问题
    /// </summary>
    /// <param name="obj"></param>
    public void SetLayer(GameObject obj)
    {
        obj.layer = 13;
    }
}
