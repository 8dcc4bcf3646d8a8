/*
 * On each Escape press, sends the back action to the first open window found, in a fixed priority
 * order, and then stops. When none of those windows is open but the main window is, an exit dialog
 * pops up, unless one already sits under Camera1. This keeps repeated presses from stacking exit
 * dialogs.
 */
using UnityEngine;

/// <summary>
/// 返回键控制多场景在同一画布切换进场
/// </summary>
public class MultistageReturnControl : MonoBehaviour
{

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // When isTimeControl is set, the patriarch window is skipped and the later checks
            // decide.
            if (UIPatriarchControl.instance && !UIPatriarchControl.instance.isTimeControl)
            {
                UIPatriarchControl.instance.BtnReturnOnClick();
                return;
            }
            if (UIReminder.instance)
            {
                UIReminder.instance.BtnReturnOnClick();
                return;
            }
            if (UIgerenxinxi.instance)
            {
                UIgerenxinxi.instance.ReturnOnClick();
                return;
            }
            if (UIhuozuozhanshiqu.instance)
            {
                UIhuozuozhanshiqu.instance.BackOnClick();
                return;
            }
            if (UIHuazuoDetail.instance)
            {
                UIHuazuoDetail.instance.BackOnClick();
                return;
            }
            if (UIgonggao.instance)
            {
                UIgonggao.instance.CloseOnClick();
                return;
            }
            if (UILogin.instance)
            {
                UILogin.instance.BackLoginOnClick();
                return;
            }
            // Handles the innermost open view first: the player, then any of the three sub-panels,
            // then the window itself.
            if (UIshipinguan.instance)
            {
                if (UIshipinguan.instance.AvShow.activeSelf)
                {
                    UIshipinguan.instance.BtnAvPlayReturn();
                    return;
                }
                if (UIshipinguan.instance.scDraw.activeSelf || UIshipinguan.instance.scOrigami.activeSelf || UIshipinguan.instance.scSpeak.activeSelf)
                {
                    UIshipinguan.instance.BtnReturnOnClick();
                    return;
                }
                UIshipinguan.instance.BtnReturn();
                return;
            }
            if (UIHuibenguan.instance)
            {
                UIHuibenguan.instance.BtnReturnOnClick();
                return;
            }
            if (UIMain.instance)
            {
                // This lookup depends on the exit popup being parented under Camera1 with Unity's
                // default "(Clone)" name.
                if (GameObject.Find("Camera1/UIExit(Clone)"))
                {
                    return;
                }
                CSingleton<UIManager>.Instance.PopWindow("UIExit");
            }
        }
    }
}
