using Foundation.Tasks;
using UnityEngine;

/// <summary>
/// 视频数据模型
/// </summary>
public class CShipinData
{
    /// <summary>
    /// Used as the PlayerPrefs key and as the local .mp4 file name.
    /// </summary>
    public string id;//视频ID
    public string videoName;//视频标题
    public string videoUrl;
    public string imgUrl;//图片链接
    public Texture2D texture2d;//预览图
    public string kind;
    public string needPay;

}
