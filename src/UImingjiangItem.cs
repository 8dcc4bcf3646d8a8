/*
 * Displays one ranking row from a CmingjiangData record and keeps that record in m_data.
 * HeadOnClick copies the record's name and sex into a CGerenxinxi and asks gerenxinxiModel to open
 * that person's works view.
 */
using UnityEngine;
using UnityEngine.UI;
using Foundation;
/// <summary>
/// 可以排名
/// </summary>
public class UImingjiangItem : MonoBehaviour
{
    public RawImage headIcon;
    public Image m_imgFrame;
    public Text m_texName;
    public Image m_imaSex;
    public Text m_texGrade;
    public Text m_texZan;
    public Text m_texShoucang;
    public GameButton m_btnHead;
    public CmingjiangData m_data;//当前的数据
    void Start()
    {
       
    }

    public void SetData(CmingjiangData data)
    {
        // The record is stored first because HeadOnClick reads m_data later.
        m_data = data;
        headIcon.texture = RPGPoolManager.Instance.GetHead(data.headIcon);
        m_texName.text = data.name;
        // The sex sprite is loaded from the path "SexBtn/" plus the sex value.
        m_imaSex.sprite = RPGPoolManager.Instance.LoadAsset<Sprite>("SexBtn/" + data.sex);
        m_texGrade.text = data.grade;
        m_texZan.text = data.zanNum.ToString();
        m_texShoucang.text = data.shoucangNum.ToString();
    }

    /// <summary>
    /// Reads m_data, so it needs an earlier SetData call to have a record to pass on.
    /// </summary>
    void HeadOnClick()
    {
        CGerenxinxi info=new CGerenxinxi();
        info.name = m_data.name;
        info.sex = m_data.sex;
        gerenxinxiModel.Instance.Opengerenzuopin(info);
    }
}
