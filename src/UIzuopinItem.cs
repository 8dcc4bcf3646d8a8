/*
 * Shows a card for one of the user's own works: base fields, like count, time, shared sprites, an
 * entry button chosen by isEnteryouyoudiantang and display markers chosen by ifshow. The display
 * button asks HuazuoModel to store the opposite ifshow value. Only when that succeeds does
 * ShowSucceed swap the markers and flip the stored flag, so the card does not change if the
 * request fails.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIzuopinItem : UIHuazuoBase
{
    public GameButton m_btnZhanshi;
    public GameButton m_btnHuazuoItem;

    public Image m_imgtextbg;
    public Image m_imgFrame;
    public GameButton m_btnEnteryouyoudiantang;

    public Text m_texZan;

    public Text m_texTime;
    public GameObject zhanshiOn;
    public GameObject zhanshiOff;

    // Use this for initialization
    void Start()
    {

        m_btnZhanshi.SetClickCallBack(ZhanshiItemOnClick);
        m_btnHuazuoItem.SetClickCallBack(HuazuoItemOnClick);
    }

    void ZhanshiItemOnClick()
    {
        int postData = 0;
        // ifshow 0 posts 1, and any other value posts 0.
        if (m_data.ifshow == 0)
        {
            postData = 1;
        }
        else
        {
            postData = 0;
        }
        
        HuazuoModel.Instance.HuazuoZhanshi(  m_data.id,postData,ShowSucceed);
    }

    void ShowSucceed()
    {
        // The markers and the flag are switched together so the card matches the value just
        // posted.
        zhanshiOff.SetActive(!zhanshiOff.activeInHierarchy);
        zhanshiOn.SetActive(!zhanshiOn.activeInHierarchy);
        m_data.ifshow = (m_data.ifshow == 0) ? 1 : 0;
    }

    public void SetData(ref CHuazuoData data)
    {
        m_data = data;
        SetDataBase(ref data);

        m_texZan.text = data.zanNum.ToString();

        m_texTime.text = data.time;

        m_imgtextbg.sprite = gerenxinxiModel.Instance.textbg;

        m_imgFrame.sprite = gerenxinxiModel.Instance.frame;


        if (data.isEnteryouyoudiantang == 0)
        {
            m_btnEnteryouyoudiantang.gameObject.SetActive(false);
        }
        else
        {
            m_btnEnteryouyoudiantang.gameObject.SetActive(true);
        }
        // ifshow 0 shows zhanshiOn; any other value shows zhanshiOff.
        if (data.ifshow == 0)
        {
            zhanshiOff.SetActive(false);
            zhanshiOn.SetActive(true);
        }
        else
        {
            zhanshiOff.SetActive(true);
            zhanshiOn.SetActive(false);
        }
        huazuo.texture = data.texture;
    }

    void HuazuoItemOnClick()
    {
        UIhuazuoDetailModel.Instance.OpenHuazuoDetail(huazuo.texture, m_data);
    }
}
