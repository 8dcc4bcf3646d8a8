/*
 * Picks the texture for each stamp print, either the first, a random one or the next in turn, and
 * appends the chosen index to the last DrawCourse entry; the overload returns a given index
 * without recording anything.
 */
using UnityEngine;

/// <summary>
/// 蓋印函數
/// </summary>
public class Stamps : MonoBehaviour
{
    public StampKind stampKind;

    public Texture2D[] allStamp;

    public Texture2D objStamp;

    int index;

    /// <summary>
    /// 用在繪圖時使用獲去要印的肌理
    /// </summary>
    /// <returns></returns>
    public Texture2D GetObjStamp()
    {
        if (stampKind == StampKind.Sigle)
        {
            objStamp = allStamp[0];
        }
        else if (stampKind == StampKind.Random)
        {
            index = UnityEngine.Random.Range(0, allStamp.Length);
            objStamp = allStamp[index];
        }
        else if (stampKind == StampKind.Order)
        {
            // Advances before reading, so with three stamps successive calls give 1, 2, 0, 1.
            index++;
            if (index >= allStamp.Length)
            {
                index = 0;
            }
            objStamp = allStamp[index];
        }
        DdDrawing.instance.DrawCourse[DdDrawing.instance.DrawCourse.Count - 1] = DdDrawing.instance.DrawCourse[DdDrawing.instance.DrawCourse.Count - 1] + index + ",";

        return objStamp;
    }
    public Texture2D GetObjStamp(int value)
    {
        objStamp = allStamp[value];
        return objStamp;
    }
}
