/*
 * A closing button that deletes a named screenshot file from the persistent Screenshots folder and
 * destroys its UIView. The close is bracketed by closeUIView and afterCloseUIView broadcasts.
 * DoTouch runs the close at once or, with fading, locks widgets, fades out and closes after a
 * delay. Escape can trigger the same touch, and destroying the button can unload unused Resources
 * assets.
 */
using Beldero.Utils;
using FullInspector;
using Mage.Effects;
using UnityEngine;
using System;
using System.IO;

[DisallowMultipleComponent]
public class ValvitoTestDelPic : ButtonWidget
{
    #region Действие кнопки

    /// <summary>
    /// Объект UIView будет закрыт после совершения touch.
    /// </summary>
    [InspectorHeader("Настройки закрытия UIView")]
    [InspectorMargin(16)]
    [InspectorCategory("Action")]
    public GameObject UIView;

    /// <summary>
    /// Режим UIView для AppState.
    /// </summary>
    [InspectorCategory("Action")]
    public MageAppUIViewMode UIViewMode;

    [InspectorCategory("Action")]
    /// <summary>
    /// Напрямую вызвать Resources.UnloadUnusedAssets() после закрытия UIView (родительского объекта).
    /// </summary>
    public bool callUnloadAssets = false;

    [InspectorCategory("Action")]
    /// <summary>
    /// Задаёт прослушку кнопки Escape для эмуляции UI.
    /// </summary>
    [InspectorComment("Обрабатывать Esc")]
    public bool isHookEsc = false;

    #region FormFading
    [InspectorCategory("Action")]
    [InspectorComment("Эффект перехода")]
    public bool fading = false;

    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingOutTime = 0.5f;

    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingInTime = 0.5f;
    #endregion

    /// <summary>
    /// Invoked with this button before the closeUIView broadcast, in both the immediate and the
    /// faded path.
    /// </summary>
    public Action<MonoBehaviour> beforePrefabCloseEvent;

    #endregion

    protected override void DoAwake()
    {
        if (UIView == null)
        {
            // Without an explicit target, the button closes the object it is parented under.
            UIView = transform.parent.gameObject;
        }
    }

    protected void OnAction()
    {
        // Files are deleted first; the view is destroyed afterwards even when the folder is
        // absent.
        string uri = Application.persistentDataPath + "/Screenshots";
        DirectoryInfo dir = new DirectoryInfo(uri);  
        deletePic(dir);
        dir = null;
        if (UIView != null)
        {
            UnityEngine.Object.Destroy(UIView);
            UIView = null;
        }
    }

    /// <summary>
    /// A missing or null folder is a no-op. Only files whose name equals
    /// Screenshotter.valvitoFileName are removed, and subfolders are not searched.
    /// </summary>
    private void deletePic(DirectoryInfo dirs){
        if(dirs == null || !dirs.Exists){
            return;
        }
        FileInfo[] fileInfo = dirs.GetFiles();
        if(fileInfo!=null){
            for(int i=0;i<fileInfo.Length;i++){
                if(fileInfo[i]!=null){
                    if(fileInfo[i].Name == Screenshotter.valvitoFileName){
                        Debug.Log("删除文件:"+fileInfo[i].FullName+"__over");
                        fileInfo[i].Delete();
                        fileInfo[i]=null;
                    }
                }
            }
        }
    }

    protected override bool DoBreakTouch()
    {
        // When the base refuses the touch, a breakCloseUIView broadcast reports the refused close
        // for UIViewMode.
        var result = base.DoBreakTouch();
        if (result && Messenger.eventTable.ContainsKey(AppState.EventTypes.breakCloseUIView))
        {
            Messenger.Broadcast(AppState.EventTypes.breakCloseUIView, UIViewMode);
        }

        return result;
    }

    protected override void DoTouch()
    {
        // Once OnAction has destroyed the view the field is null, so later touches do nothing.
        if (UIView == null) return;

        // Without fading, the whole close runs in this frame: the callback, closeUIView, OnAction,
        // then afterCloseUIView.
        if (!fading)
        {
            if (beforePrefabCloseEvent != null)
            {
                beforePrefabCloseEvent(this);
            }

            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.closeUIView, UIViewMode);
            }


            OnAction();

            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.afterCloseUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.afterCloseUIView, UIViewMode);
            }
        }
        else
        {
            if (beforePrefabCloseEvent != null)
            {
                beforePrefabCloseEvent(this);
            }

            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.closeUIView))
            {
                Messenger.Broadcast(AppState.EventTypes.closeUIView, UIViewMode);
            }

            widgetSettings.canExecute = false;
            // The current lock and mode are captured, so the delayed callback restores the
            // previous lock and broadcasts the mode as it was at touch time.
            var lockState = GlobalSingletonBehaviour<AppState>.instance.lockWidgets;
            var mode = UIViewMode;
            GlobalSingletonBehaviour<AppState>.instance.lockWidgets = true;

            MgScreenFaderController.Run(MageAppFadingMode.OutContinued, fadingOutTime);

            // Waits fadingOutTime plus 0.2, for example 0.7 for the default 0.5, then re-enables
            // the widget before closing.
            StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingOutTime + 0.2f, () =>
                {
                    widgetSettings.canExecute = true;
                    GlobalSingletonBehaviour<AppState>.instance.lockWidgets = lockState;
                    OnAction();

                    if (Messenger.eventTable.ContainsKey(AppState.EventTypes.afterCloseUIView))
                    {
                        Messenger.Broadcast(AppState.EventTypes.afterCloseUIView, mode);
                    }
                }));
        }
    }

    /// <summary>
    /// Runs when the button is destroyed, which includes destroying its parent UIView.
    /// </summary>
    protected override void DoDestroy()
    {
        if (callUnloadAssets)
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Escape is handled only on key release and not while the parental gate is shown.
    /// ResetInputAxes clears input for the frame before Touch() is called.
    /// </summary>
    void Update()
    {
        if (!isHookEsc)
        {
            return;
        }

        if (Input.GetKeyUp(KeyCode.Escape) && !GlobalSingletonBehaviour<AppState>.instance.IsShowParentalGate)
        {
            Input.ResetInputAxes();
            Touch();
        }
    }
}
