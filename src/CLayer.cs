using UnityEngine;

/// <summary>
/// UI的obj都放在第13层
/// 设置两个相机，第一个相机拍摄此层，让UI3D模型显示，一个拍平面层
/// UI正常都在最上层，所以放此层的UI不会有问题，
/// 但是加了遮罩，会把近处的3d遮住，所以从第13层开始，每放一层，
/// 相机的camera会增加一个，所以最多可以放7层
/// </summary>
public class CLayer
{
    /// <summary>
    /// UI层
    /// </summary>
    public const int UI = 5;

    /// <summary>
    /// 第一层拍摄的（最重要的，其他几层后面拍摄的不管）
    /// </summary>
    public const int First = 20;
}
