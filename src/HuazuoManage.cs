/*
 * Keeps the picture to be published across scene loads. A lazily created static instance holds the
 * texture, track string and tag type. ChangeScne stores them and then loads "4_Huazuofabu", where
 * Huazuofabu and UIPublish read them back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 画作管理
/// </summary>
public class HuazuoManage
{
    static HuazuoManage instance;
    public Texture2D m_texture;
    public Texture2D watermark;
    public string m_strTrank;
    public UIhuozuozhanshiqu.ETagType m_type;
    public string title;
    /// <summary>
    /// 是否为心愿画
    /// </summary>
    public CWishData ifWish;

    public static HuazuoManage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HuazuoManage();
            }
            return instance;
        }
    }

    public void ChangeScne(Texture2D texture, string strTrank,UIhuozuozhanshiqu.ETagType type)
    {
        m_texture = texture;
        m_strTrank = strTrank;
        m_type = type;
        SceneManager.LoadScene("4_Huazuofabu");
    }
}
