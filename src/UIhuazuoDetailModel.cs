using UnityEngine;

/// <summary>
/// Opens the painting detail window and keeps whether its painting may be replayed ("appreciated").
/// </summary>
public class UIhuazuoDetailModel
{
    static UIhuazuoDetailModel instance;

    public static UIhuazuoDetailModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UIhuazuoDetailModel();
            }
            return instance;
        }
    }

    /// <summary>
    /// Only free drawings carry a record that the drawing scene can replay.
    /// </summary>
    public bool canAppreciate;

    public void OpenHuazuoDetail(Texture texture, CHuazuoData data)
    {
        GameObject obj = CSingleton<UIManager>.Instance.PopWindow(UIPath.UIhuazuoDetail);
        obj.GetComponent<UIHuazuoDetail>().SetData(texture, data);
    }
}
