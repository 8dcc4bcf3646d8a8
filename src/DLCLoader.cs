/*
 * Runs as a Unity component that downloads each key/URI pair from a parameter dictionary one by
 * one, passing each result to overridable hooks. It repeats the whole pass when the retry flag is
 * set, then destroys its own GameObject. RunLoader builds the GameObject with a DLCParams holder
 * and then adds the concrete loader, whose Start coroutine copies those settings before any
 * request. The hooks run in this order: before-package, per item, before each retry, and
 * after-package.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class DLCLoader : UnityEngine.MonoBehaviour
{
    [System.Serializable]
    public enum ActionState
    {
        None,

        BeforeBreak, // downloading before was interruptd
        BeforeDone, // downloading before was done successfully
        BeforeFailure, // downloading before was failed ( exception )

        AfterBreak, // downloading after was interruptd
        AfterDone, // downloading after was done successfully
        AfterFailure, // downloading after was failed ( exception )
    }

    [System.Serializable]
    public enum LoadingState
    {
        None,
        Init,
        Ready,
        Run,
        Wait,
        Finalize,
        Stop,
    }

    protected Dictionary<string,string> _loaderParams;

    protected bool _isBreakPackRequest;
    protected bool _isRetryLoad;

    private int _maxRetryLoadCount = 1; // 최대 로딩 반복 횟수
    private int _retryLoadCount;

    private float _waitAfterWWWerror = 5.0f;  // 오류(에러)후 대기 시간  => 다시 로딩 실행함
    private float _waitAfterComplete = 0.2f;  // 작업 완료후 시간 지연후 객체 삭제
    private float _waitBeforeComplete;  // 로딩후 AfterLoadingPackage 메소드 호출 대기 시간
    private float _waitBetweenRequest;  // 로딩 명령 요청의 대기 시간

    protected DLCLoader()
    {

    }

    // 자동 삭제 될때까지 대기하는 시간, 반복 회수 설정
    public static void RunLoader<T>( 
        Dictionary<string, string> loaderParams,
        float waitAfterComplete = 0.2f,
        int   maxRetryLoadCount = 5,
        float waitAfterWWWerror = 5.0f,
        float waitBeforeComplete = 0.0f,
        float waitBetweenRequest = 0.0f
        ) where T : DLCLoader
    {
        // DLCParams must be attached before T is added, so that T's Start can read the settings
        // from the same GameObject.
        UnityEngine.GameObject loaderObj = new UnityEngine.GameObject("_auto_" + typeof(T).Name).AddComponent<DLCParams>().gameObject;
        DLCParams cmp = loaderObj.GetComponent<DLCParams>();
        if (cmp)
        {
            // Keeps the loader alive across scene loads until Start destroys it.
            UnityEngine.Object.DontDestroyOnLoad(loaderObj);
            cmp.loaderParams = loaderParams;
            cmp.waitAfterComplete = waitAfterComplete;
            cmp.maxRetryLoadCount = maxRetryLoadCount;
            cmp.waitAfterWWWerror = waitAfterWWWerror;
            cmp.waitBeforeComplete = waitBeforeComplete;
            cmp.waitBetweenRequest = waitBetweenRequest;
            loaderObj.AddComponent<T>();
        }
    }

    IEnumerator MakeRequest(string key, string uri)
    {
        // Yielding the WWW suspends the coroutine until the download finishes. The pause between
        // requests happens only after a success, and only when it is at least 0.05 seconds.
        UnityEngine.WWW www = new UnityEngine.WWW(uri);
        www.threadPriority = UnityEngine.ThreadPriority.Low;
        yield return www;
        DoAfterLoadingItem(key, www);

        // 아이템을 불러온 후에 대기 시간
        if (string.IsNullOrEmpty(www.error) && _waitBetweenRequest >= 0.05f)
        {
            yield return new UnityEngine.WaitForSeconds(_waitBetweenRequest);
        }
        yield break;
    }

    protected virtual void DoBeforeLoadingPackage() { }
    protected virtual void DoBeforeRetryLoadingPackage() { }
    protected virtual void DoAfterLoadingPackage() { }
    protected virtual void DoAfterLoadingItem(string key, UnityEngine.WWW www) { }

    IEnumerator Start()
    {
        // Without network access the object is destroyed at once, and no hook is called.
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            yield break;
        }
        // 파라메타 초기화 --------------------------
        DLCParams cmp = this.gameObject.GetComponent<DLCParams>();
        // Without DLCParams the field defaults stay in place and _loaderParams remains null, so
        // the loop below breaks and goes straight to completion.
        if (cmp)
        {
            _loaderParams = cmp.loaderParams;
            _waitBeforeComplete = cmp.waitBeforeComplete;
            _maxRetryLoadCount = cmp.maxRetryLoadCount;
            _waitAfterWWWerror = cmp.waitAfterWWWerror;
            _waitAfterComplete = cmp.waitAfterComplete;
            _waitBetweenRequest = cmp.waitBetweenRequest;
        }
        // --------------------------------------------

        _retryLoadCount = 0;
        DoBeforeLoadingPackage();

        bool isRetry = false;
        do
        {
            _isRetryLoad = false;
            _isBreakPackRequest = false;
            // The counter rises before each attempt, so the total number of attempts is at most
            // maxRetryLoadCount, with at least one. With 5, a retry is allowed after attempts 1 to
            // 4, and after attempt 5 the test 5 < 5 fails.
            _retryLoadCount += 1;
            if (_loaderParams == null)
            {
                break;
            }
            foreach (KeyValuePair<string, string> item in _loaderParams)
            {
                IEnumerator request = MakeRequest(item.Key, item.Value);
                // Driving the nested enumerator by hand passes its WWW and WaitForSeconds
                // instructions through to Unity, so the outer coroutine waits on them.
                while (request.MoveNext())
                {
                    yield return request.Current;
                }
                // Both flags are cleared at the start of each attempt; setting either one inside
                // DoAfterLoadingItem skips the remaining items.
                if(_isBreakPackRequest || _isRetryLoad)
                {
                    break;
                }
            }
            // 오브젝트 처리가 끝난 후 한프레임 대기
            yield return new UnityEngine.WaitForEndOfFrame();
            // A break without a retry request, or once the attempts are used up, leaves the loop
            // and still runs the completion steps.
            isRetry = _isRetryLoad && _retryLoadCount < _maxRetryLoadCount; // 에러 있으면 설정된 회수 만큼 반복함

            if (isRetry)
            {
                DoBeforeRetryLoadingPackage();
                yield return new UnityEngine.WaitForSeconds(_waitAfterWWWerror);
            }
        }
        while (isRetry);

        // 완료 처리 전 대기
        if(_waitBeforeComplete > 0.0f)
        {
            yield return new UnityEngine.WaitForSeconds(_waitBeforeComplete);
        }

        DoAfterLoadingPackage();
        // 작업 완료후 시간 지연후 객체 삭제
        if (_waitAfterComplete > 0.0f)
        {
            // The delayed Destroy gives the after-package work time to finish before the object
            // goes.
            UnityEngine.Object.Destroy(this.gameObject, _waitAfterComplete);
        }
        else
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
        yield break;
    }
}
