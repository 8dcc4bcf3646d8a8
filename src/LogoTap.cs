using UnityEngine;
using Beldero.Utils;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Logo Tap to skip from log to the name of first scene to start
/// </summary>
public class LogoTap : MonoBehaviour
{

    public int levelToLoad = 1;
    private bool __lockTap = true;
    private bool __lockProcess = false;

    private void DoTap()
    {
        if (__lockTap) return;
        if (__lockProcess) return;
        __lockProcess = true;
        var sceneFader = Beldero.Utils.SceneObjects.FirstComponent<SceneFader>(true, true);
        if (sceneFader != null) sceneFader.LoadScene(levelToLoad);
    }

    // 播放完毕
    private void OnEndScenario()
    {
        DoTap();
    }

    void Awake()
    {
        var c = GetComponent<BoxCollider>();
        if ((bool)c)
        {
            c.enabled = true;
        }
    }

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        var appState = GlobalSingletonBehaviour<AppState>.Instance;

        Messenger.AddListener(ScenarioStages.Stage_End.EventName, OnEndScenario);

        StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, delegate ()
        {
            __lockTap = false;
        }));
    }

    void OnMouseDown()
    {
        DoTap();
    }

    void OnDestroy()
    {
        if (Messenger.eventTable.ContainsKey(ScenarioStages.Stage_End.EventName))
            Messenger.RemoveListener(ScenarioStages.Stage_End.EventName, OnEndScenario);
    }
}
