// Stand-in for prime31's TouchKit: gesture recognisers (tap, swipe, pan) fed each frame from the engine's touches, or from the mouse as one simulated touch. Distances are in cm (Screen.dpi); rects are in screen pixels.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TKGestureRecognizerState { Possible, Began, Failed, RecognizedAndStillRecognizing, Ended }

[Flags]
public enum TKSwipeDirection { Left = 1, Right = 2, Up = 4, Down = 8 }

public struct TKRect
{
    public float x, y, width, height;

    public TKRect(float width, float height, Vector2 center)
    {
        this.width = width;
        this.height = height;
        x = center.x - width / 2f;
        y = center.y - height / 2f;
    }

    public bool contains(Vector2 point)
    {
        return x <= point.x && y <= point.y && x + width >= point.x && y + height >= point.y;
    }
}

public class TKTouch
{
    public readonly int fingerId;
    public Vector2 position, startPosition;
    public TouchPhase phase;

    public TKTouch(int fingerId) { this.fingerId = fingerId; }
}

public abstract class TKAbstractGestureRecognizer
{
    public bool enabled = true;
    public TKRect? boundaryFrame;
    protected readonly List<TKTouch> tracking = new List<TKTouch>();

    TKGestureRecognizerState _state;

    // Setting a recognised state fires the gesture's event; an ended or failed gesture then starts over.
    public TKGestureRecognizerState state
    {
        get { return _state; }
        set
        {
            _state = value;
            if (value == TKGestureRecognizerState.RecognizedAndStillRecognizing || value == TKGestureRecognizerState.Ended) Fire();
            if (value == TKGestureRecognizerState.Ended || value == TKGestureRecognizerState.Failed) reset();
        }
    }

    internal void reset()
    {
        _state = TKGestureRecognizerState.Possible;
        tracking.Clear();
    }

    // The centre of the touches followed.
    public Vector2 touchLocation()
    {
        if (tracking.Count == 0) return Vector2.zero;
        Vector2 sum = Vector2.zero;
        foreach (TKTouch t in tracking) sum += t.position;
        return sum / tracking.Count;
    }

    internal void Recognize(List<TKTouch> touches)
    {
        if (!enabled) return;
        var began = touches.FindAll(t => t.phase == TouchPhase.Began && (!boundaryFrame.HasValue || boundaryFrame.Value.contains(t.position)));
        if (began.Count > 0) Began(began);
        var moved = touches.FindAll(t => t.phase == TouchPhase.Moved && tracking.Contains(t));
        if (moved.Count > 0) Moved(moved);
        var ended = touches.FindAll(t => (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) && tracking.Contains(t));
        if (ended.Count > 0) Ended(ended);
    }

    protected static float Cm(float pixels) { return pixels / TouchKit.instance.ScreenPixelsPerCm; }

    internal abstract void Began(List<TKTouch> touches);
    internal virtual void Moved(List<TKTouch> touches) { }
    internal abstract void Ended(List<TKTouch> touches);
    protected abstract void Fire();
}

public class TKTapRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKTapRecognizer> gestureRecognizedEvent;

    readonly float maxDuration, maxMoveCm;
    float beganTime;

    public TKTapRecognizer(float maxDurationForTapConsideration, float maxDeltaMovementForTapConsiderationCm)
    {
        maxDuration = maxDurationForTapConsideration;
        maxMoveCm = maxDeltaMovementForTapConsiderationCm;
    }

    internal override void Began(List<TKTouch> touches)
    {
        if (state != TKGestureRecognizerState.Possible) return;
        tracking.Add(touches[0]);
        beganTime = Time.time;
        state = TKGestureRecognizerState.Began;
    }

    internal override void Moved(List<TKTouch> touches)
    {
        if (state == TKGestureRecognizerState.Began && touches.Exists(t => Cm((t.position - t.startPosition).magnitude) > maxMoveCm))
            state = TKGestureRecognizerState.Failed;
    }

    internal override void Ended(List<TKTouch> touches)
    {
        state = state == TKGestureRecognizerState.Began && Time.time <= beganTime + maxDuration ? TKGestureRecognizerState.Ended : TKGestureRecognizerState.Failed;
    }

    protected override void Fire() { gestureRecognizedEvent?.Invoke(this); }
}

public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKSwipeRecognizer> gestureRecognizedEvent;

    public float timeToSwipe = 0.5f;
    public float swipeVelocity { get; private set; }
    public TKSwipeDirection completedSwipeDirection { get; private set; }

    readonly TKSwipeDirection directions;
    readonly float minDistanceCm, allowedVarianceCm;
    Vector2 start;
    float startTime;

    public TKSwipeRecognizer(TKSwipeDirection swipesToDetect, float minimumDistanceCm, float allowedVarianceInCm)
    {
        directions = swipesToDetect;
        minDistanceCm = minimumDistanceCm;
        allowedVarianceCm = allowedVarianceInCm;
    }

    internal override void Began(List<TKTouch> touches)
    {
        if (state != TKGestureRecognizerState.Possible) return;
        tracking.Add(touches[0]);
        start = touches[0].position;
        startTime = Time.time;
        state = TKGestureRecognizerState.Began;
    }

    internal override void Moved(List<TKTouch> touches)
    {
        if (state != TKGestureRecognizerState.Began) return;
        if (Time.time - startTime > timeToSwipe) state = TKGestureRecognizerState.Failed;
        else if (Completed(touches[0])) state = TKGestureRecognizerState.Ended;
    }

    internal override void Ended(List<TKTouch> touches)
    {
        state = state == TKGestureRecognizerState.Began && Time.time - startTime <= timeToSwipe && Completed(touches[0]) ? TKGestureRecognizerState.Ended : TKGestureRecognizerState.Failed;
    }

    // A swipe: far enough along one axis, close enough to it on the other, in a direction asked for.
    bool Completed(TKTouch touch)
    {
        float dx = Cm(touch.position.x - start.x), dy = Cm(touch.position.y - start.y);
        bool horizontal = Math.Abs(dx) > minDistanceCm && Math.Abs(dy) < allowedVarianceCm;
        bool vertical = Math.Abs(dy) > minDistanceCm && Math.Abs(dx) < allowedVarianceCm;
        TKSwipeDirection dir = horizontal ? (dx < 0 ? TKSwipeDirection.Left : TKSwipeDirection.Right)
                             : vertical ? (dy < 0 ? TKSwipeDirection.Down : TKSwipeDirection.Up) : 0;
        if (dir == 0 || (directions & dir) == 0) return false;
        completedSwipeDirection = dir;
        swipeVelocity = (horizontal ? Math.Abs(dx) : Math.Abs(dy)) / Math.Max(Time.time - startTime, Time.deltaTime > 0 ? Time.deltaTime : 1f / 30f);
        return true;
    }

    protected override void Fire() { gestureRecognizedEvent?.Invoke(this); }
}

public class TKPanRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKPanRecognizer> gestureRecognizedEvent;
    public event Action<TKPanRecognizer> gestureCompleteEvent;

    public Vector2 deltaTranslation;

    const int maxTouches = 2;
    readonly float minDistanceCm;
    float totalCm;
    Vector2 previous;

    public TKPanRecognizer(float minPanDistanceCm = 0.5f) { minDistanceCm = minPanDistanceCm; }

    internal override void Began(List<TKTouch> touches)
    {
        if (tracking.Count + touches.Count > maxTouches) { state = TKGestureRecognizerState.Failed; return; }
        tracking.AddRange(touches);
        previous = touchLocation();
        if (state != TKGestureRecognizerState.RecognizedAndStillRecognizing)
        {
            totalCm = 0f;
            state = TKGestureRecognizerState.Began;
        }
    }

    internal override void Moved(List<TKTouch> touches)
    {
        Vector2 current = touchLocation();
        deltaTranslation = current - previous;
        previous = current;
        if (state == TKGestureRecognizerState.Began)
        {
            totalCm += Cm(deltaTranslation.magnitude);
            if (totalCm >= minDistanceCm) state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
        }
        else state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
    }

    internal override void Ended(List<TKTouch> touches)
    {
        foreach (TKTouch t in touches) if (t.phase == TouchPhase.Ended) tracking.Remove(t);
        if (tracking.Count > 0)
        {
            previous = touchLocation();
            state = TKGestureRecognizerState.RecognizedAndStillRecognizing;
            return;
        }
        if (state == TKGestureRecognizerState.RecognizedAndStillRecognizing) gestureCompleteEvent?.Invoke(this);
        state = TKGestureRecognizerState.Failed;
    }

    protected override void Fire() { gestureRecognizedEvent?.Invoke(this); }
}

public class TouchKit : MonoBehaviour
{
    static TouchKit _instance;

    readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();
    readonly TKTouch[] cache = { new TKTouch(0), new TKTouch(1) };
    Vector2 lastMouse;

    // Multiply a pixel distance by this to get world units (orthographic main camera; else one).
    public Vector2 pixelsToUnityUnitsMultiplier { get; private set; }

    public float ScreenPixelsPerCm { get { return (Screen.dpi == 0f ? 160f : Screen.dpi) / 2.54f; } }

    static bool Alive { get { return _instance != null && _instance.gameObject != null; } }

    public static TouchKit instance
    {
        get
        {
            if (!Alive)
            {
                _instance = FindObjectOfType<TouchKit>();
                if (_instance == null)
                {
                    var go = new GameObject("TouchKit");
                    _instance = go.AddComponent<TouchKit>();
                    DontDestroyOnLoad(go);
                }
                Camera cam = Camera.main;
                _instance.pixelsToUnityUnitsMultiplier = cam != null && cam.orthographic
                    ? new Vector2(cam.aspect * cam.orthographicSize * 2f / Screen.width, cam.orthographicSize * 2f / Screen.height)
                    : Vector2.one;
            }
            return _instance;
        }
    }

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        instance.recognizers.Add(recognizer);
    }

    public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (!Alive) return;
        recognizer.reset();
        _instance.recognizers.Remove(recognizer);
    }

    void Update()
    {
        var live = new List<TKTouch>();
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId < 0 || touch.fingerId >= cache.Length) continue;
                TKTouch t = cache[touch.fingerId];
                t.phase = touch.phase;
                t.position = touch.position;
                if (touch.phase == TouchPhase.Began) t.startPosition = touch.position;
                live.Add(t);
            }
        }
        else if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            TKTouch t = cache[0];
            Vector2 mouse = Input.mousePosition;
            t.phase = Input.GetMouseButtonDown(0) ? TouchPhase.Began : Input.GetMouseButtonUp(0) ? TouchPhase.Ended
                    : mouse != lastMouse ? TouchPhase.Moved : TouchPhase.Stationary;
            t.position = mouse;
            if (t.phase == TouchPhase.Began) t.startPosition = mouse;
            live.Add(t);
        }
        lastMouse = Input.mousePosition;
        if (live.Count == 0) return;
        foreach (TKAbstractGestureRecognizer r in recognizers.ToArray()) r.Recognize(live);
    }
}
