/*
 * Shows a locally saved work by displaying its texture2d, and opens the detail view on click. A
 * delete click stores this item in the static selectItem and asks UILocal to show the delete
 * reminder.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIzuopinLocalItem : UIHuazuoBase
{
    public GameButton btnDelete;
    public CHuazuoData data;
    public GameButton m_btnHuazuoItem;
    /// <summary>
    /// Static, so it is shared by every instance and holds the last item whose delete button was
    /// clicked.
    /// </summary>
    public static UIzuopinLocalItem selectItem;
    // Use this for initialization
    void Start()
    {
    }

    public void SetData(ref CHuazuoData data)
    {
        this.data = data;
        huazuo.texture = data.texture2d;
    }

    public void HuazuoItemOnClick()
    {
        UIhuazuoDetailModel.Instance.OpenHuazuoDetail(huazuo.texture, data);
    }

    public void BtnDeleteOnClick()
    {
        selectItem = this;
        UILocal.instance.DeleteDrawingReminder(true);
    }
}
