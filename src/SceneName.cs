/*
 * Holds scene name constants; Jianbihua matches the scene string that HuabiUI loads directly.
 */
using UnityEngine;

public class SceneName
{
    //主界面
    public const string Main = "1_main";
    //简笔
    public const string Jianbihua = "MEADOW#NOSOURCE";
    //自由画
    public const string Ziyouhua = "FreeDraw";
    //像素画
    public const string Xiangsuhua = "PixelDraw";
    //简图画
    public const string SimpleDraw = "SimpleDraw";
}
