/*
 * Customer service window with two panels, one for contact details and one for common questions,
 * switched by two buttons. Start wires the buttons, finds both panels by child name, opens the
 * contact panel and fills the texts from a new KefuModel's GetData. SelectButton tints the button
 * of the active panel pale blue and the other white according to m_zhuangtai, so each switch
 * handler sets the state before calling it. Closing opens UI/UIyishiting through UIManager and
 * then destroys this window.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIkefu : UIBase
{


    public GameButton m_btnClose;
    public GameButton m_btnlianxiwomen;
    public GameButton m_btnchangjianwenti;
    public GameObject m_lianxiwomen;
    public GameObject m_changjianwenti;
    public Text T_phoneNum;
    public Text T_qqNum;
    public Text T_emailAddress;
    public Text T_weixin;
    public Text T_question;
    private Zhuangtai m_zhuangtai;

    

    // Use this for initialization
    void Start()
    {
        m_btnClose.SetClickCallBack(CloseOnClick);
        m_btnlianxiwomen.SetClickCallBack(LianxiwomenOnClick);
        m_btnchangjianwenti.SetClickCallBack(ChangjianwentiOnClick);

        // Replaces any values set in the inspector with the children named lianxiwomen and
        // changjianwenti; both must exist, or .gameObject throws.
        m_lianxiwomen = transform.Find("lianxiwomen").gameObject;
        m_changjianwenti = transform.Find("changjianwenti").gameObject;
        // Runs only after both panels are found, because it activates and deactivates them.
        LianxiwomenOnClick();

        KefuModel k = new KefuModel();
        SetData(k.GetData());
    }

    void CloseOnClick()
    {
        // The next window is opened before this one is destroyed, so the close button always hands
        // control to UI/UIyishiting.
        CSingleton<UIManager>.Instance.OpenWindow("UI/UIyishiting");
        Destroy(gameObject);
    }
    void LianxiwomenOnClick()
    {
        m_zhuangtai = Zhuangtai.lianxiwomen;

        m_lianxiwomen.SetActive(true);
        m_changjianwenti.SetActive(false);

        SelectButton();
    }
    void ChangjianwentiOnClick()
    {
        m_zhuangtai = Zhuangtai.changjianwenti;

        m_lianxiwomen.SetActive(false);
        m_changjianwenti.SetActive(true);

        SelectButton();
    }

    public enum Zhuangtai
    {
        lianxiwomen,
        changjianwenti
    }
    public void SelectButton()
    {
        if (m_zhuangtai == Zhuangtai.lianxiwomen)
        {
            // Red and green at 0.8 with full blue give the pale blue that marks the active button;
            // the inactive one goes back to white.
            m_btnlianxiwomen.GetComponent<Image>().color = new Color(0.8f, 0.8f, 1);
            m_btnchangjianwenti.GetComponent<Image>().color = Color.white;
        }
        else
        {
            m_btnlianxiwomen.GetComponent<Image>().color = Color.white;
            m_btnchangjianwenti.GetComponent<Image>().color = new Color(0.8f, 0.8f, 1);
        }
    }
    /// <summary>
    /// 赋值
    /// </summary>
    /// <param name="data"></param>
    public void SetData(CKefu data)
    {
        
        // Copies each field of data straight into its text, so data must not be null.
        T_phoneNum.text = data.phoneNum;
        T_qqNum.text = data.qqNum;
        T_emailAddress.text = data.emailAddress;
        T_weixin.text = data.weixin;
        T_question.text = data.question;

    }
}
