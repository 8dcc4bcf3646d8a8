using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The painting detail window: the picture, its author and title; Back closes it, and Appreciate
/// replays a free drawing in the FreeDraw scene once its record has arrived, keeping the UI cameras
/// (with this window) under DontDestroyObj for the way back (GameManager.StartIE, DrawGameUI).
/// </summary>
public class UIHuazuoDetail : UIBase
{
    public static UIHuazuoDetail instance;

    public RawImage m_texPicture;
    public Text m_txtName;
    public GameObject m_btnAppreciate;

    private CHuazuoData m_data;

    void Awake()
    {
        instance = this;
    }

    public void SetData(Texture texture, CHuazuoData data)
    {
        m_data = data;
        m_texPicture.texture = texture;
        m_txtName.text = data.authorName;
        m_btnAppreciate.SetActive(UIhuazuoDetailModel.Instance.canAppreciate);
    }

    public void BackOnClick()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Replays the painting when its detail reply (the record in orbit) is for this painting.
    /// </summary>
    public void AppreciateOnClick()
    {
        if (!UIhuazuoDetailModel.Instance.canAppreciate || !UIhuazuoItem.canPlay || UIhuazuoItem.showId != UIhuazuoItem.postId)
        {
            return;
        }
        HuazuoManage.Instance.m_strTrank = HuazuoModel.Instance.m_ShowZiYouHuaInfo.orbit;
        if (GameManager.screenKind == ScreenKind.Pading)
        {
            DrawGameUI.freeDrawKind = DrawGameUI.FreeDrawKind.AppreciatePad;
        }
        else
        {
            DrawGameUI.freeDrawKind = DrawGameUI.FreeDrawKind.Appreciate;
        }
        foreach (string camera in new[] { "Camera0", "Camera1" })
        {
            GameObject.Find(camera).transform.SetParent(DontDestroyObj.instance.transform);
        }
        DrawGameUI.findUIKey = true;
        RPGPoolManager.Instance.ChangeScene(SceneName.Ziyouhua, true);
    }
}
