/*
 * Fills a favourites card from CHuazuoData: base fields through SetDataBase, the like count, frame
 * and text-background sprites shared from gerenxinxiModel, the artwork, a badge chosen by
 * isEnteryouyoudiantang, a pair of markers chosen by dianzan, and the author's head and name.
 * Clicking the artwork opens the detail view with the shown texture and stored data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIshoucangItem : UIHuazuoBase
{
    public GameButton m_btnFenxiang;
    public GameButton m_btnHuazuoItem;
    public GameButton m_btnDianzan;

    public GameButton m_btnTouxiang;

    public Image m_imgtextbg;
    public Image m_imgFrame;
    public Text m_texZan;
    public Image diantang;
    public GameObject zhanshiOn;
    public GameObject zhanshiOff;

    public RawImage ImgTouxiang;
    public Text TxtZuozheID;

    // Use this for initialization
    void Start()
    {
        m_btnHuazuoItem.SetClickCallBack(HuazuoItemOnClick);
    }

    public void SetData(ref CHuazuoData data)
	{
		m_data = data;
		SetDataBase(ref data);

		m_texZan.text = data.zanNum.ToString();
		
		m_imgtextbg.sprite = gerenxinxiModel.Instance.textbg;
		
		m_imgFrame.sprite = gerenxinxiModel.Instance.frame;
		huazuo.texture = data.texture;
		
		if (data.isEnteryouyoudiantang == 0) 
		{
			diantang.gameObject.SetActive(false);
		} 
		else 
		{
			diantang.gameObject.SetActive(true);
		}

        // A dianzan of 0 shows zhanshiOn; any other value shows zhanshiOff.
        if (data.dianzan == 0)
        {
            zhanshiOff.SetActive(false);
            zhanshiOn.SetActive(true);
        }
        else
        {
            zhanshiOff.SetActive(true);
            zhanshiOn.SetActive(false);
        }

        ImgTouxiang.texture = RPGPoolManager.Instance.GetHead(data.headIcon);

        // A null or empty author name is replaced by a fixed placeholder. Because data is passed
        // by ref, the caller's variable is changed as well.
        if (string.IsNullOrEmpty(data.authorName))
        {
            data.authorName = "无家可归的宝宝";
        }

        TxtZuozheID.text = "ID:" + data.authorName;
	}
    void HuazuoItemOnClick()
	{
		UIhuazuoDetailModel.Instance.OpenHuazuoDetail(huazuo.texture, m_data);
	}
    void TouxiangOnClick()
    {
        gerenxinxiModel.Instance.Opengerenzuopin();
    }
}
