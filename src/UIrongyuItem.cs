/*
 * Shows a ranking entry. SetData puts the entry's id in the rank text and shows its texture, and a
 * click opens the detail view with that texture and the stored data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIrongyuItem : MonoBehaviour
{
    #region new
    public Image huodong;
    public RawImage huazuo;
    public Text mingci;
    public Text dianzan;
    #endregion

    public CHuazuoData huazuoData;
	
    #region new
    public void HuazuoItemOnClick() 
    {
        UIhuazuoDetailModel.Instance.OpenHuazuoDetail(huazuo.texture, huazuoData);
        
    }

    public void SetData(CHuazuoData data)
    {
        mingci.text = data.id.ToString();
        huazuoData = data;
        huazuo.texture = data.texture;
    }
    #endregion
}
