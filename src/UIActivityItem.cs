/*
 * One row of the activity list. UIGameActivity.addOnePage calls SetData, which fills the row's
 * images and text and stores the activity. Clicking the row's button calls SetData again, which
 * makes this row's activity UIGameActivity.NowActivity for the join button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActivityItem : MonoBehaviour {

    public GameButton m_btnHuodong;
    public string m_activityName;
    public RawImage m_imgtextbg;
    public RawImage m_headIname;
    public Text m_activityIntroduce;
    private Chuodong m_data;


	// Use this for initialization
	void Start () {
        m_btnHuodong.SetClickCallBack(HuodongOnClick);

	}

    /// <summary>
    /// 赋值
    /// </summary>
    /// <param name="data"></param>
    public void SetData(Chuodong data)
    {
        m_data = data;
        m_activityName = data.name;
        m_imgtextbg.texture = data.huodonItem;
        m_headIname.texture = data.headItem;
        m_activityIntroduce.text = data.introduce;
        // Filling a row also sets NowActivity, so after addOnePage the last row filled is current
        // until a row is clicked.
        UIGameActivity.instance.NowActivity = data;
    }
    /// <summary>
    /// 点击
    /// </summary>
    void HuodongOnClick()
    {
        SetData(m_data);


    }
}
