using UnityEngine;

public class GameData
{
    private static GameData instance;

    public bool isInit; //判断是否初始化

    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }

    /// <summary>
    /// 初始化运行数据，比如上一次用户的信息
    /// </summary>
    public void Init()
    {
#if !UNITY_EDITOR

        if (!isInit)
        {

                isInit = true;
                UserData.Instance.SetData(gerenxinxiModel.Instance.GetData());
                CSingleton<HttpNetWorkMgr>.Instance.m_strToken = PlayerPrefs.GetString("Token");
            
        }

#endif
    }
}
