/*
 * Displays one message-board row. SetData copies a record's fields into the texts and loads the
 * head texture from RPGPoolManager using the record's headIcon key.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;


public class UIliuyanbanItem : MonoBehaviour
{
    public RawImage headIcon;
    public Text m_texUsername;
    public Text m_texSex;
    public Text m_texContent;
    public Text m_texTime;
    public Text m_texPhone;
    void Start()
    {
        // The phone text is hidden at Start, although SetData still writes to it.
        m_texPhone.gameObject.SetActive(false);
    }

    public void SetData(CliuyanbanData data)
    {
        headIcon.texture = RPGPoolManager.Instance.GetHead(data.headIcon);
        m_texUsername.text = data.username;
        // Sex is shown as its raw integer, for example "0" or "1".
        m_texSex.text = data.sex.ToString();
        m_texContent.text = data.content;
        m_texTime.text = data.time;
        m_texPhone.text = data.phoneType;
    }
}
