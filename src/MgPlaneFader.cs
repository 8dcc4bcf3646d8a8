using System.Collections;
using UnityEngine;

/// <summary>
/// Places a plane in front of the camera and steps its material alpha in FixedUpdate. FadeBoth runs
/// from start to end alpha and then back again.
/// </summary>
public class MgPlaneFader : MonoBehaviour
{
    public enum PlaneFaderEffect
    {
        FadeIn,
        FadeOut,
        FadeBoth,
    }

    /// <summary>
    /// Holds the last spawned fader and is cleared when it auto-destroys.
    /// </summary>
    public static GameObject instance;
    public PlaneFaderEffect fadeEffect = PlaneFaderEffect.FadeBoth;

    public Camera  workCamera; // 작업 카메라의 시야에 배치하고 크기를 조절함!
    public float   startAlpha; // 0.0f ~ 1.0f (0은 투명, 1은 불투명 재질인 경우만)
    public float   planeZ = 0.1f; // distance from camera
    public float   endAlpha = 0.85f; // 0.0f ~ 1.0f (0은 투명, 1은 불투명 재질인 경우만)
    public int     frameCount = 60; // 완료까지 사용할 프레임
    public int     frameDelay = 20; // fade-both 일때 시작시 지연해야 할 프레임
    public float   speed = 1.0f; // fade 속도에 곱함
    public bool    autoDestroy = true; // 마무리후 객체 삭제함
    public bool    isBackAction = true; // 작업 화면 처리를 해야 할때

    public System.Action<MonoBehaviour> faderBackAction;

    private bool _halfEffect = true; // fade-both 에서 시작 상황을 변경해야 할때
    /// <summary>
    /// True both before a half starts and after it ends. DoApplyEffect only acts while it is true.
    /// </summary>
    private bool _noEffect = true;  // 현재 효과가 없는 경우, true 이면 FadeOut 시간 지연 후 삭제
    private bool _isApply;

    private float _duration; // 전체 효과 적용 시간
    private float _delta;    // fixedDelta 당 증감 값
    private float _startAlpha; // 시작 투명도
    private float _endAlpha = 1.0f; // 종료 투명도
    private float _alpha;   // 현재 transparency
    private int   _delay;     // 시작까지 대기

    private Renderer _renderer;
    private bool     _hasColor; // 재질에 색상이 있는지?

    // =====================================
    public static void StartPlaneFader(System.Action<MonoBehaviour> faderBackAction = null)
    {
        GameObject obj = Resources.Load("UI/Effects/planeFader") as GameObject;
        if (obj)
        {
            instance = GameObject.Instantiate(obj);
            if (faderBackAction != null)
            {
                MgPlaneFader cmp = instance.GetComponent<MgPlaneFader>();
                // Uses += so that any callback already set on the prefab is kept.
                cmp.faderBackAction += faderBackAction;
            }
        }
    }

    IEnumerator DoBackgroundAction()
    {
        if (!isBackAction)
        {
            yield break;
        }

        // FadeIn OR FadeOut 만 설정 했다면 wait 두배 짧아짐.
        float wait = frameCount / (speed * 60.0f);

        // 60 frames at speed 1 wait 1.0 s, or 0.5 s for a single direction. The wait never drops
        // below 0.1 s.
        if (fadeEffect != PlaneFaderEffect.FadeBoth)
        {
            wait *= 0.5f; // half of time
        }

        if (wait < 0.1f)
        {
            wait = 0.1f; // min wait time
        }

        yield return new WaitForSeconds(wait);

        if (faderBackAction != null)
        {
            faderBackAction(this);
        }
    }

    private void _SetTransparent(float alpha)
    {
        if (_hasColor)
        {
            Color newColor = _renderer.material.color;
            newColor.a = alpha;
            _renderer.material.color = newColor;
        }
    }

    void DoApplyEffect()
    {
        if (!_noEffect) return;

        if (fadeEffect != PlaneFaderEffect.FadeBoth)
        {
            _isApply = true;
        }
        else
        {
            if (!_halfEffect)
            {
                // The delay and _isApply are set only for the second half of FadeBoth, so
                // auto-destroy cannot fire after the first half.
                _delay = frameDelay;
                _isApply = true;
            }
        }
        _noEffect = false;

        // Treats frameCount as frames at 60 per second. At frameCount 60, speed 1 and
        // fixedDeltaTime 0.02, the delta is 0.02 per step, so 0 to 0.85 takes about 43 steps.
        _duration = frameCount / (speed * 60.0f);

        _endAlpha = endAlpha;
        _startAlpha = startAlpha;

        _alpha = _startAlpha;

        _delta = Time.fixedDeltaTime * speed / _duration;
        if (_startAlpha > _endAlpha)
        {
            _delta *= -1.0f;
        }
    }
    // ============================
    // ============================
    void Awake()
    {
        if (workCamera == null) workCamera = Camera.main;

        MgCommonUtils.SetObjectPlane(this.gameObject, true, workCamera, planeZ);

        _renderer = this.GetComponent<Renderer>();
        if(_renderer != null && _renderer.material != null )
            _hasColor = _renderer.material.HasProperty("_Color"); // 재질에 색상 이 있는지?
    }

    void Start()
    {
        // The callback fires after its own wait, whatever the fade progress is.
        StartCoroutine(DoBackgroundAction());
        DoApplyEffect();
    }

    void FixedUpdate()
    {
        if (_noEffect)
        {
            return;
        }

        if (_delay > 0)
        {
            --_delay;
            return;
        }

        _SetTransparent(_alpha);

        // Works for either direction, and an overshoot is snapped to the exact end alpha.
        if (_delta < 0.0f ? _endAlpha - _alpha >= 0.0f : _endAlpha - _alpha <= 0.0f)
        {
            _SetTransparent(_endAlpha);
            _noEffect = true;
            if (fadeEffect == PlaneFaderEffect.FadeBoth && _halfEffect)
            {
                // _halfEffect is true at first half-effect
                float tmp = startAlpha;
                // The public fields stay swapped after the fade ends.
                startAlpha = endAlpha;
                endAlpha = tmp;
                _halfEffect = false;

                DoApplyEffect();
            }
            else
            {
                MgCommonUtils.SetObjectPlane(this.gameObject, false, workCamera, 0.5f);
            }
        }
        else
        {
            _alpha += _delta;
        }
    }

    void LateUpdate()
    {
        // Destroys only after a half that set _isApply has finished.
        if (autoDestroy && _noEffect && _isApply)
        {
            Destroy(gameObject);
            instance = null;
        }
    }
}
