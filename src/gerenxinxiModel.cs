/*
 * Lazily created singleton for personal-info state: the profile window, frame and text-background
 * sprites read by the work cards, a works list and the current CGerenxinxi. The parameterless
 * Opengerenzuopin requests gerenData with argument 1. Its response calls the overload, which pops
 * the window the first time and later only refreshes it. CGerenxinxi and CFriends are plain data
 * holders.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
//个人信息页面
public class gerenxinxiModel
{
    /// <summary>
    /// Created on the first read of Instance through a plain null check.
    /// </summary>
    private static gerenxinxiModel instance;
    //保存个人作品
    public UIgerenxinxi m_objGerenxinxi;
    public Sprite frame;
    public Sprite textbg;
    public List<CHuazuoData> m_listzuopin = new List<CHuazuoData>();
    public CGerenxinxi m_curInfo = new CGerenxinxi();
    //显示个人信息
    public static gerenxinxiModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new gerenxinxiModel();
            }
            return instance;
        }
    }
    //养育用户信息
    public void Opengerenzuopin()
    {
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.gerenData, ResGerenDATA, new object[] { 1 });
    }

    void ResGerenDATA(object[] objs, CHttpRes res)
    {
        // The response arguments are ignored, and m_curInfo is passed to an overload that does not
        // use it.
        Instance.Opengerenzuopin(m_curInfo);
    }

    public void Opengerenzuopin(CGerenxinxi info)
    {
        // The window's UIgerenxinxi is cached on the first call. Unity's == treats a destroyed
        // object as null, so a destroyed window is popped again.
        if (m_objGerenxinxi == null)
        {
            m_objGerenxinxi = CSingleton<UIManager>.Instance.PopWindow("UIgerenxinxi").GetComponent<UIgerenxinxi>();
        }
        else
        {
            m_objGerenxinxi.Refresh();
        }
    }
    //设置个人信息
    public void SetData(CGerenxinxi data)
    {
        // Stores the reference itself, so later changes to the caller's object are seen here.
        m_curInfo = data;
    }
    //获取个人简历信息
    public CGerenxinxi GetData()
    {
        // Returns a new empty object, not m_curInfo.
        CGerenxinxi temp = new CGerenxinxi();

        return temp;
    }

    public void SetingCommon()
    {
        CSingleton<UIManager>.Instance.PopWindow("UISetting");
    }
}

/// <summary>
/// Profile fields plus lists of works, favourites, local works, competition entries, friends and
/// wishes, each list starting empty.
/// </summary>
public class CGerenxinxi
{
    public string uid;
    public string userName;
    public string realName;
    public string name;
    public string id_card;
    public string email;
    public string headIcon;
    /// <summary>
    /// 积分余额
    /// </summary>
    public int balance;
    public int sex;
    public int age;
    /// <summary>
    /// 现在使用 等于balance；
    /// </summary>
    public int score;
    public string mobile;
    //是不是vip
    public bool VIP = false;

    //简笔画作品v,
    public List<CHuazuoData> m_ZuopinListJianbihua = new List<CHuazuoData>();
    //自由画作品
    public List<CHuazuoData> m_ZuopinListZiyouhua = new List<CHuazuoData>();
    //详速画作品
    public List<CHuazuoData> m_ZuopinListXiangsuhua = new List<CHuazuoData>();

    //简笔画收藏
    public List<CHuazuoData> m_ShoucangListJianbihua = new List<CHuazuoData>();
    //自由画收藏
    public List<CHuazuoData> m_ShoucangListZiyouhua = new List<CHuazuoData>();
    //详速画收藏
    public List<CHuazuoData> m_ShoucangListXiangsuhua = new List<CHuazuoData>();

    //本地简笔画作品，现在存储过处理的作品，非图片
    public List<CHuazuoData> m_ZuopinListLocalJianbihua = new List<CHuazuoData>();
    //本地自由画作品
    public List<CHuazuoData> m_ZuopinListLocalZiyouhua = new List<CHuazuoData>();
    //本地详速画作品
    public List<CHuazuoData> m_ZuopinListLocalXiangsuhua = new List<CHuazuoData>();

    //参加比赛作品
    //生成用户参赛信息，快捷取值
    public List<CHuazuoData> m_SaishirongyuList = new List<CHuazuoData>();

    //好友信息
    public List<CFriends> m_FriendsList = new List<CFriends>();

    //用户发布的愿望
    public List<CWishData> ownWishList = new List<CWishData>();

    //用户响应的愿望
    public List<CWishData> ownDeedList = new List<CWishData>();

    public List<string> allPayingList = new List<string>();
}

/// <summary>
/// The same basic profile fields as CGerenxinxi, without any lists.
/// </summary>
public class CFriends
{
    public string uid;
    public string userName;
    public string realName;
    public string name;
    public string id_card;
    public string email;
    public string headIcon;
    /// <summary>
    /// 积分余额
    /// </summary>
    public int balance;
    public int sex;
    public int age;
    /// <summary>
    /// 现在使用 等于balance；
    /// </summary>
    public int score;
    public string mobile;
}
