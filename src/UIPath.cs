using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// String constants naming UI prefabs; some carry a UI/ folder segment and others are bare names,
/// and each is used exactly as written.
/// </summary>
public class UIPath {

    /// <summary>
    /// Entries with UI/ include the folder in the path itself, so a prefab moved out of that folder
    /// needs its string edited here.
    /// </summary>
    public const string UIMainScene = "UI/UIMainScene";
    public const string UIMainCity = "UI/UIMainCity";
    public const string UIyouyouhuayuan = "UI/UIyouyouhuayuan";
    public const string UIQihuanzhanlanguan = "UI/UIqihuanzhanlanguan";
    public const string UIhuazuozhanshiqu = "UI/UIhuazuozhanshiqu";
    public const string UIyouyoudiantang = "UI/UIyouyoudiantang";
    public const string UIactivezhanqu = "UI/UIactivezhanqu";
    public const string UIyishiting = "UI/UIyishiting";
    /// <summary>
    /// From here, most names have no folder segment.
    /// </summary>
    public const string UIliuyanban = "UIliuyanban";
    public const string UIgonggao = "UIgonggao";
    public const string UIkefu = "UIkefu";


    public const string UIhuazuoDetail = "UIhuazuoDetail";
    public const string UIhuazuoShare = "UIhuazuoShare";
    public const string UIgerenxinxi = "UIgerenxinxi";
    public const string UIMark = "UIMark";
    public const string UISetting = "UISetting";
    public const string UILoading = "UILoading";
    public const string UItishidenglu = "UItishidenglu";
    /// <summary>
    /// UILogin and UIHuibenguan keep the UI/ segment, although the names around them are bare.
    /// </summary>
    public const string UILogin = "UI/UILogin";
    public const string UIPatriarchControl = "UIPatriarchControl";
    public const string UIReminder = "UIReminder";
    public const string UImmzMainTree = "UImmzMainTree";
    public const string UImmzTreeHole = "UImmzTreeHole";
    public const string UImmzWishPool = "UImmzWishPool";
    public const string UImmzExhibitionArea = "UImmzExhibitionArea";
    public const string UIshipinguan = "UIshipinguan";
    public const string UIHuibenguan = "UI/UIHuibenguan";
    public const string UITVClick = "UITVClick";
    public const string UIYizhitiandi = "UIYizhitiandi";
    public const string UIExit = "UIExit";
    public const string UIInterim = "UIInterim";
    public const string UINeedPay = "UINeedPay";
    public const string UIShop = "UIShop";
}
