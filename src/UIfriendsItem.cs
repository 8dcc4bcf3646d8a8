/*
 * Fills a friend row with a head texture and sex sprite from RPGPoolManager and the friend's name;
 * the delete handler does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIfriendsItem : MonoBehaviour
{
    public RawImage ImgHeadIcon;
    public Image ImgSexIcon;
    public Text texName;

    public void BtnDeleteOnClick()
    {
    }

    public void SetData(CFriends data)
    {
       ImgHeadIcon.texture = RPGPoolManager.Instance.GetHead(data.headIcon);      //这里需要一个头像资源
       ImgSexIcon.sprite = RPGPoolManager.Instance.GetSex(data.sex);
       texName.text = data.name;
    }

}
