/*
 * Fills one artwork card in a gallery list and handles its clicks. SetData draws the like count,
 * author, head icon and the like and collect button states. Clicking the card opens the detail
 * view and sends a ShowZiYouHuaInfo request. The like and collect buttons each send one request
 * and update the card only when the response arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIhuazuoItem : UIHuazuoBase
{
    public GameButton m_btnHeadIcon;
    public GameButton m_btnShoucang;
    public GameButton m_btnDianzan;
    public GameButton m_btnHuazuoItem;
    public Image m_imgtextbg;
    public Image m_imgFrame;
    public Text m_txtName;
    public Text m_texZan;
    public Etype eType = Etype.huazuozhanshiqu;
    public enum Etype
    {
        huazuozhanshiqu = 0, youyoudiantang = 1
    }

    /// <summary>
    /// These statics are shared by every card, so the last click wins. canPlay is false from a card
    /// click until that card's ShowZiYouHuaInfo response arrives; postId holds the clicked id, and
    /// showId holds the id whose response came back.
    /// </summary>
    public static bool canPlay;
    public static int postId;
    public static int showId;

    private void Start()
    {
        m_btnHuazuoItem.SetClickCallBack(HuazuoItemOnClick);
        m_btnDianzan.SetClickCallBack(DianzanOnClick);
        m_btnShoucang.SetClickCallBack(ShoucangOnClick);
    }

    public void SetData(CHuazuoData data)
    {
        SetDataBase(ref data);

        m_texZan.text = data.zanNum.ToString();
        m_btnHeadIcon.GetComponent<RawImage>().texture = RPGPoolManager.Instance.GetHead(data.headIcon);
        if (string.IsNullOrEmpty(data.authorName))
        {
            // Cards with no author name show a fixed placeholder name.
            m_txtName.text = "佚名";
        }
        else
        {
            m_txtName.text = data.authorName;
        }
        // A dianzan value of 0 means not yet liked and selects the but_zan2 sprite. Any other
        // value selects but_zan1, the same sprite DianzanRes sets.
        if (data.dianzan == 0)
        {
            m_btnDianzan.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_zan2");
        }
        else
        {
            m_btnDianzan.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_zan1");
        }
        if (data.shoucang == 0)
        {
            m_btnShoucang.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_vote_off");
        }
        else
        {
            m_btnShoucang.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_vote_on");
        }
    }

    private void HuazuoItemOnClick()
    {
        UIhuazuoDetailModel.Instance.OpenHuazuoDetail(huazuo.texture, m_data);
        canPlay = false;
        postId = m_data.id;
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.ShowZiYouHuaInfo, ResShowZiYouHuaInfo, new object[] { m_data.id });
    }

    private void ResShowZiYouHuaInfo(object[] objs, CHttpRes res)
    {
        showId = m_data.id;
        canPlay = true;
    }

    private void HeadIconOnClick()
    {
        gerenxinxiModel.Instance.Opengerenzuopin();

    }

    private void DianzanOnClick()
    {
        // An already liked card sends nothing, so a second tap cannot add another like.
        if(m_data.dianzan == 1)
        {
            return;
        }
        HuazuoModel.Instance.HuazuoDianzan(m_data.id.ToString(), DianzanRes);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用安卓的普通方法
        jo.Call("umengEvent", "Dianzan");
    }

    void DianzanRes()
    {
        m_data.dianzan = 1;
        m_btnDianzan.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_zan1");
        // The count is incremented before display, so a count of 7 shows 8.
        m_texZan.text = (++m_data.zanNum).ToString();
    }

    private void ShoucangOnClick()
    {
        // This is the same guard as liking: an already collected card sends no request.
        if (m_data.shoucang == 1)
        {
            return;
        }
        HuazuoModel.Instance.HuazuoShoucang(m_data.id.ToString(), ShoucangRes);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        //调用安卓的普通方法
        jo.Call("umengEvent", "Shoucang");
    }

    void ShoucangRes()
    {
        m_data.shoucang = 1;
        m_btnShoucang.image.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("huazuoDetail/but_vote_on");
    }
}
