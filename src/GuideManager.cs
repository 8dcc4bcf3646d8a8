/*
 * Keeps a list of UI paths that each show the new-player guide once. SetGuideData must run first
 * to fill the list. IsShowGuide looks a path up, and on the first match whose count is 1, raises
 * the count to 2 and instantiates the "Guide" prefab. Calling SetGuideData twice appends duplicate
 * entries, and only the first match for a path is examined.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 新手引导管理器
/// </summary>
public class GuideManager : CSingleton<GuideManager> {

    public List<CGuideItem> allGuideScence = new List<CGuideItem>();
    public GuideManager()
    {

    }
    public void SetGuideData()
    {
        allGuideScence.Add(new CGuideItem("UI/UIMainScene", 1));
        allGuideScence.Add(new CGuideItem("UI/UIMainCity", 1));
        allGuideScence.Add(new CGuideItem("UI/UIyouyouhuayuan", 1));
        allGuideScence.Add(new CGuideItem("UI/UIqihuanzhanlanguan", 1));
        allGuideScence.Add(new CGuideItem("UI/UIhuazuozhanshiqu", 1));
        allGuideScence.Add(new CGuideItem("UI/UIyouyoudiantang", 1));
        allGuideScence.Add(new CGuideItem("UI/UIactivezhanqu", 1));
        allGuideScence.Add(new CGuideItem("UI/UIyishiting", 1));
        // Matching is exact string equality, so these entries without the "UI/" prefix only match
        // callers that pass the same bare name.
        allGuideScence.Add(new CGuideItem("UIliuyanban", 1));
        allGuideScence.Add(new CGuideItem("UIgonggao", 1));
        allGuideScence.Add(new CGuideItem("UIkefu", 1));
        allGuideScence.Add(new CGuideItem("UIhuazuoDetail", 1));
        allGuideScence.Add(new CGuideItem("UIhuazuoShare", 1));
        allGuideScence.Add(new CGuideItem("UIgerenxinxi", 1));
        allGuideScence.Add(new CGuideItem("UI/UILogin", 1));
        
    }
    /// <summary>
    /// Returns false in every case; its effect is the guide creation, and nothing happens when
    /// Statue.isOpenGuide is off, the path is unlisted, or the count is no longer 1.
    /// </summary>
    public bool IsShowGuide(string path)
    {
        if (!Statue.isOpenGuide)
        {
            return false;
        }
        for (int i = 0; i < allGuideScence.Count; i++)
        {
            if (allGuideScence[i].path == path)
            {
                if (allGuideScence[i].times == 1)
                {
                    allGuideScence[i].times++;
                    OpenGuide();
                }
                break;
            }
        }

        return false;
    }
    public void OpenGuide()
    {
        RPGPoolManager.Instance.CreateAsset("Guide");
    }
}
/// <summary>
/// Pairs a UI path with a visit counter, where 1 means the guide has not been shown yet.
/// </summary>
public class CGuideItem
{
    public string path;
    public int times;
    public CGuideItem()
    {

    }
    public CGuideItem(string Path, int Times)
    {
        path = Path;
        times = Times;
    }
}
