/*
 * Lists drawings saved on the device in three categories, using the same pooled-scroll and tab
 * layout as the cloud view. When a category's local page counter is 1, SelectList rescans
 * Application.persistentDataPath through GetLocalDrawing to fill the model's local list. ChangeTag
 * then binds that list to the scroll, whose addOnePage callback fills the items. DeleteDrawing
 * removes the file behind the selected item, frees every loaded texture and reloads the first
 * category. Page counters live on UIgerenxinxi.instance.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UILocal : MonoBehaviour
{
    public List<UIzuopinLocalItem> m_listUIzuopinItem = new List<UIzuopinLocalItem>();

    public ScrollRect scroll;
    public Transform defaultItem;
    public List<CHuazuoData> m_curlist;

    public Sprite[] sprites;
    private ScrollRectControl scrollRect;
    private ETagType TagType;
    public float speedInTV = 8;
    private bool tvKey = true;

    /// <summary>
    /// Set in Awake so other components can reach this panel through it; a later instance
    /// overwrites it.
    /// </summary>
    public static UILocal instance;

    //Use this for initialization
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        sprites = Resources.LoadAll<Sprite>("huazuozhanshiquFrame");
        defaultItem.gameObject.SetActive(false);
        // Registers addOnePage to fill items and EndDrag to handle reaching the end of the list.
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
        SelectList("jianbihua");
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void addOnePage(int startIndex, int count)
    {
        // With startIndex 0 and count 6, items 0 to 5 are bound to m_curlist entries 0 to 5 and
        // placed at sibling slots 1 to 6.
        for (int i = startIndex; i < startIndex + count; i++)
        {
            if (i >= m_listUIzuopinItem.Count)
            {
                m_listUIzuopinItem.Add(scrollRect.goList[i].GetComponent<UIzuopinLocalItem>());
            }
            m_listUIzuopinItem[i] = scrollRect.goList[i].GetComponent<UIzuopinLocalItem>();
            m_listUIzuopinItem[i].transform.SetSiblingIndex(i + 1);
            if (m_curlist != null)
            {
                // Requires m_curlist to hold at least startIndex + count entries.
                CHuazuoData tmp = m_curlist[i];
                m_listUIzuopinItem[i].SetData(ref tmp);
            }
            m_listUIzuopinItem[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Nothing is fetched here because everything comes from disk. A counter of 1 returns at once;
    /// otherwise the counter advances and ChangeTag appends.
    /// </summary>
    private void EndDrag()
    {
        if (TagType == ETagType.jianbihua)
        {
            if (UIgerenxinxi.instance.m_gerenLocalJPageNum == 1)
            {
                return;
            }
            UIgerenxinxi.instance.m_gerenLocalJPageNum++;
            ChangeTag(ETagType.jianbihua, true);
        }
        else if (TagType == ETagType.ziyouhua)
        {
            if (UIgerenxinxi.instance.m_gerenLocalZPageNum == 1)
            {
                return;
            }
            UIgerenxinxi.instance.m_gerenLocalZPageNum++;
            ChangeTag(ETagType.ziyouhua, true);
        }
        else if (TagType == ETagType.xiangsuhua)
        {
            if (UIgerenxinxi.instance.m_gerenLocalXPageNum == 1)
            {
                return;
            }
            UIgerenxinxi.instance.m_gerenLocalXPageNum++;
            ChangeTag(ETagType.xiangsuhua, true);
        }
    }

    public enum ETagType
    {
        jianbihua,
        ziyouhua,
        xiangsuhua
    }
    public void ChangeTag(ETagType tagType, bool isEnd = false)
    {
        TagType = tagType;

        // Needs at least two sprites loaded by Start; the model's shared text background and frame
        // are reassigned on every tab change.
        gerenxinxiModel.Instance.textbg = sprites[0];
        gerenxinxiModel.Instance.frame = sprites[1];

        switch (tagType)
        {
            case ETagType.jianbihua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalJianbihua;
                ZuopinChange("jianbihua");
                break;
            case ETagType.ziyouhua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalZiyouhua;
                ZuopinChange("ziyouhua");
                break;
            case ETagType.xiangsuhua:
                m_curlist = gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalXiangsuhua;
                ZuopinChange("xiangsuhua");
                break;
        }
        // A null model list leaves the scroll untouched, but TagType and the highlighted tab are
        // already updated.
        if (m_curlist == null)
        {
            return;
        }
        if (isEnd)
        {
            scrollRect.AddNum(6, m_curlist.Count);
        }
        else
        {
            scrollRect.setItemNum(6, m_curlist.Count);
        }
    }

    public void SelectList(string name)
    {
        if (name.Equals("jianbihua"))
        {
            // Disk is read only while the counter is 1, and the counter is forced back to 1
            // afterwards, so the next call for this category rescans again. ClearDrawings runs
            // first, so the rescan neither duplicates entries nor keeps old textures.
            if (UIgerenxinxi.instance.m_gerenLocalJPageNum == 1)
            {
                ClearDrawings(gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalJianbihua);
                GetLocalDrawing(name);
            }
            UIgerenxinxi.instance.m_gerenLocalJPageNum = 1;
            ChangeTag(ETagType.jianbihua);
        }
        else if (name.Equals("ziyouhua"))
        {
            if (UIgerenxinxi.instance.m_gerenLocalZPageNum == 1)
            {
                ClearDrawings(gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalZiyouhua);
                GetLocalDrawing(name);
            }
            UIgerenxinxi.instance.m_gerenLocalZPageNum = 1;
            ChangeTag(ETagType.ziyouhua);
        }
        else
        {
            if (UIgerenxinxi.instance.m_gerenLocalXPageNum == 1)
            {
                ClearDrawings(gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalXiangsuhua);
                GetLocalDrawing(name);
            }
            UIgerenxinxi.instance.m_gerenLocalXPageNum = 1;
            ChangeTag(ETagType.xiangsuhua);
        }
    }

    public void GetLocalDrawing(string drawingType)
    {
        // Reads synchronously on the calling frame and visits every file under this directory,
        // subfolders included.
        string path = Application.persistentDataPath;
        if (Directory.Exists(path))
        {
            DirectoryInfo folder = new DirectoryInfo(path);
            // Subfolders are searched too; each file is read from its full path.
            FileInfo[] pngList = folder.GetFiles("*", SearchOption.AllDirectories);
            Debug.Log(pngList.Length);
            for (int i = 0; i < pngList.Length; i++)
            {
                // .meta files are skipped even when their names pass the filters below.
                if (pngList[i].Name.EndsWith(".meta"))
                {
                    continue;
                }

                // Both tests are plain substring matches, so a file qualifies when its name
                // contains LocalDrawing and the category word anywhere.
                if (pngList[i].Name.Contains("LocalDrawing") && pngList[i].Name.Contains(drawingType))
                {
                    // LoadImage replaces the 1x1 placeholder with the file's decoded size. The
                    // full path is kept as texUrl so DeleteDrawing can remove the file later.
                    Texture2D texture = new Texture2D(1, 1);
                    byte[] textureData = File.ReadAllBytes(pngList[i].FullName);
                    texture.LoadImage(textureData);
                    // Any drawingType other than the first two names goes into the third list.
                    if (drawingType.Equals("jianbihua"))
                    {
                        CHuazuoData tmp = new CHuazuoData();
                        tmp.texture2d = texture;
                        tmp.texUrl = pngList[i].FullName;
                        gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalJianbihua.Add(tmp);
                    }
                    else if (drawingType.Equals("ziyouhua"))
                    {
                        CHuazuoData tmp = new CHuazuoData();
                        tmp.texture2d = texture;
                        tmp.texUrl = pngList[i].FullName;
                        gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalZiyouhua.Add(tmp);
                    }
                    else
                    {
                        CHuazuoData tmp = new CHuazuoData();
                        tmp.texture2d = texture;
                        tmp.texUrl = pngList[i].FullName;
                        gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalXiangsuhua.Add(tmp);
                    }
                    Debug.Log("Name:" + pngList[i].Name);
                }
            }
        }
    }

    public void ZuopinChange(string name)
    {
        // Same tab layout as the cloud view: the first three children are named tabs with on and
        // off children, and an unmatched name leaves all of them off.
        for (int i = 0; i < 3; i++)
        {
            transform.GetChild(i).Find("on").gameObject.SetActive(false);
            transform.GetChild(i).Find("off").gameObject.SetActive(true);
            if (name.Equals(transform.GetChild(i).name))
            {
                transform.GetChild(i).Find("on").gameObject.SetActive(true);
                transform.GetChild(i).Find("off").gameObject.SetActive(false);
            }
        }

    }

    public void DeleteDrawingReminder(bool open)
    {
        // DeleteSure is the confirmation panel for DeleteDrawing, which closes it as its last
        // step.
        transform.Find("DeleteSure").gameObject.SetActive(open);
    }

    /// <summary>
    /// Textures created at runtime must be destroyed explicitly; clearing the list alone would
    /// leave them allocated.
    /// </summary>
    private static void ClearDrawings(List<CHuazuoData> list)
    {
        foreach (CHuazuoData d in list)
        {
            if (d.texture2d != null)
            {
                Destroy(d.texture2d);
            }
        }
        list.Clear();
    }

    public void DeleteDrawing()
    {
        // Requires an item to have been selected; its texUrl is the full path stored by
        // GetLocalDrawing.
        string surl = UIzuopinLocalItem.selectItem.data.texUrl;
        File.Delete(surl);

        // All three lists are emptied and all counters set to 1 so that SelectList rescans the
        // disk. The view returns to the first category whichever one was shown.
        ClearDrawings(gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalZiyouhua);
        ClearDrawings(gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalJianbihua);
        ClearDrawings(gerenxinxiModel.Instance.m_curInfo.m_ZuopinListLocalXiangsuhua);
        UIgerenxinxi.instance.m_gerenLocalJPageNum = 1;
        UIgerenxinxi.instance.m_gerenLocalZPageNum = 1;
        UIgerenxinxi.instance.m_gerenLocalXPageNum = 1;
        SelectList("jianbihua");

        DeleteDrawingReminder(false);
    }
}
