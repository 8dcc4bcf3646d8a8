/*
 * Builds a horizontally scrolling, wrap-around gallery of boxes in Start, then lets the user pan,
 * swipe and tap through it with TouchKit. Each box is a clone of one sourceBoxes prefab picked by
 * pack index and holds either a copy of a child of "MainSceneObject" or, in speed-simple-draw
 * mode, nothing until tapped. Every gallery move goes through UpdateScrollBox, which moves boxes
 * from one end to the other and then calls UpdateItemInGallery; that method picks the box nearest
 * world x 0 as active and enlarges boxes near the centre. Move coroutines ease the gallery into
 * place, then broadcast "MiniOnActiveItem" and "MiniOnSelectPack" through Messenger. Tapping the
 * active box starts a game or opens a purchase view, and IAP events remove the lock overlays.
 * Start must run before any gesture or tap handler, because it sets _items, the slot sizes and
 * _appState; OnDisable saves the pack and box index to PlayerPrefs, and Start reads them back.
 */
using Common.States;
using Engine.InAppPurchases;
using Mg.Game;
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGalleryController : FullInspector.BaseBehavior
{
    #region Constants

    /// <summary>
    /// itemInPack times packCount gives 30 slots, the lap length OnPackTap uses when it scrolls
    /// through a full turn of the gallery before stopping on a pack.
    /// </summary>
    private const int itemInPack = 6;
    private const int packCount = 5;
    /// <summary>
    /// Half of pi, so Sin(x * PI05) maps x from 0..1 onto 0..1 for the centre growth curve.
    /// </summary>
    private const float PI05 = Mathf.PI / 2;

    #endregion Constants

    #region Singleton

    /// <summary>
    /// Set in Start and cleared in OnDestroy; the static isMovingPack and isRunningItem read false,
    /// and ignore writes, while it is null.
    /// </summary>
    private static MiniGalleryController __hInstance = null;

    #endregion


    #region Fields

    /// <summary>
    /// Work Camera
    /// </summary>
    public Camera workCamera = null;
    /// <summary>
    /// TouchKit frameBounds.
    /// </summary>
    public GameObject[] tkIgnoreBounds = null;

    /// <summary>
    /// SourceBoxes - one pack contain 6 box with locked prefab + original. First - locked prefab.
    /// </summary>
    public GameObject lockItem = null;
    /// <summary>
    /// Indexed by pack number. OnUnLockProducts swaps each prefab for a scene clone (locked packs
    /// get a lockItem child), Start clones those per box, and the end of Start destroys them and
    /// sets each entry to null.
    /// </summary>
    public GameObject[] sourceBoxes = null;

    /// <summary>
    /// ItemDistance - align AspectRatio.
    /// </summary>
    private Dictionary<MageAppAspectRatio, float> _itemDistanceByAspect = null;
    /// <summary>
    /// Creates the dictionary on first read and makes sure an AspectOthers entry exists, holding
    /// _itemDistance at that moment (240 unless changed), so the fallback lookup in Start always
    /// finds a key.
    /// </summary>
    public Dictionary<MageAppAspectRatio, float> ItemDistanceByAspect
    {
        get
        {
            if (_itemDistanceByAspect == null)
            {
                _itemDistanceByAspect = new Dictionary<MageAppAspectRatio, float>();
            }

            if (!_itemDistanceByAspect.ContainsKey(MageAppAspectRatio.AspectOthers))
            {
                _itemDistanceByAspect.Add(MageAppAspectRatio.AspectOthers, this._itemDistance);
            }

            return _itemDistanceByAspect;
        }
        set
        {
            _itemDistanceByAspect = value;
        }
    }

    /// <summary>
    /// _activeItem - selected pack.
    /// </summary>
    private GameObject _activeItem = null;
    /// <summary>
    /// Setter acts only on a change: it reads the pack index from the new box's tag (2 if the tag
    /// is not a number) and broadcasts "MiniOnSelectPack" unless _tapLock is set, so during
    /// AsyncMovePack the broadcast is held back until the coroutine ends.
    /// </summary>
    public GameObject activeItem
    {
        get
        {
            return _activeItem;
        }
        private set
        {
            if (value != _activeItem)
            {
                _activeItem = value;
                if (_activeItem != null)
                {
                    if (!int.TryParse(_activeItem.tag, out this._packIndex))
                    {
                        this._packIndex = 2;
                    }

                    if (!this._tapLock && Messenger.eventTable.ContainsKey("MiniOnSelectPack"))
                    {
                        Messenger.Broadcast<int>("MiniOnSelectPack", this._packIndex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Running animation on selected pack.
    /// </summary>
    public float activeItemGrowth = 0.2f;

    /// <summary>
    /// ImtesInGallery.
    /// </summary>
    [NonSerialized]
    public int countDraft = 30;
    /// <summary>
    /// Keyed by each box's local x truncated to int, so the first key is the leftmost box;
    /// UpdateScrollBox rebuilds it whenever boxes are moved to the other end.
    /// </summary>
    [NonSerialized]
    private SortedDictionary<int, GameObject> _items = null;
    /// <summary>
    /// Pack tags of the leftmost and rightmost boxes, refreshed only when __recalcRange is set; a
    /// tag that is not a number gives 0 or 4.
    /// </summary>
    private int _startPack = 0;
    private int _endPack = 4;

    /// <summary>
    /// Pack of the active box, taken from its tag; saved as "MG_packIdx" in OnDisable.
    /// </summary>
    private int _packIndex = 2;
    /// <summary>
    /// Box index within a pack, read from the third character of the item name and saved as
    /// "MG_boxIdx".
    /// </summary>
    private int _itemIndex = 0;
    private AppState _appState = null;

    /// <summary>
    /// Tap on Box-> start game, Tap on Pack-> move pack
    /// add command: broadcast "MiniOnSelectPack" and push pack index, broadcast "MiniOnActiveItem" and push selected action prefab.
    /// </summary>
    private TKTapRecognizer _tapRecognizer = null;
    private TKSwipeRecognizer _swipeRecognizer = null;
    private TKPanRecognizer _panRecognizer = null;

    /// <summary>
    /// ItemDistance
    /// </summary>
    private float _itemDistance = 240.0f;

    /// <summary>
    /// Size pack with distance.
    /// </summary>
    private float _itemWFull = 0.0f;
    /// <summary>
    /// Gallery bounds height: the first source box's renderer height plus 64.
    /// </summary>
    private float _galerryH = 0.0f;

    /// <summary>
    /// Center = transform.center. Bounds.size = 3  itemWFull in X coordinate. Not in Y coordinate.
    /// </summary>
    private Vector2 _multiplyUnits = Vector2.zero;
    private Bounds _galleryBounds = new Bounds();

    /// <summary>
    /// timeSwipeReaction - time swipe calculate.
    /// </summary>

    [NonSerialized]
    private float timeSwipeReaction = 0.25f;

    /// <summary>
    /// Animation move pack.
    /// </summary>
    private bool _smoothIsMoving = false;
    /// <summary>
    /// Makes the first OnPackTap (the one from Start) jump straight to the saved pack with no
    /// animation.
    /// </summary>
    private bool __firstClickToPack = true;

    /// <summary>
    /// _lastTimeOfStartActScenario - time last move active pack. To calculate when to start new animation on active pack.
    /// </summary>
    private float _lastTimeOfStartActScenario = 0.0f;

    /// <summary>
    /// Max distance cast ray.
    /// </summary>
    private float _colliderDistance = 1000.0f;

    /// <summary>
    /// Width of one box renderer; boxes closer than this to world x 0 are scaled up in
    /// UpdateItemInGallery.
    /// </summary>
    private float _x1 = 0.0f;
    /// <summary>
    /// Distance a recycled box jumps: one full lap, (int)_itemWFull * countDraft, e.g. 600 * 30 =
    /// 18000.
    /// </summary>
    private int __galleryShift = 0;
    /// <summary>
    /// Span from first to last box, _itemWFull * (countDraft - 1), e.g. 600 * 29 = 17400.
    /// </summary>
    private float __galleryLength = 0.0f;
    /// <summary>
    /// Smallest and largest box local x, recomputed in UpdateItemInGallery only after __recalcRange
    /// is set.
    /// </summary>
    private float __minLocal = 0.0f;
    private float __maxLocal = 0.0f;
    private bool __recalcRange = true;
    private bool _isMovingPack = false;
    /// <summary>
    /// True while AsyncMovePack runs; OnBoxTap and OnPackTap also set it just before they start
    /// that coroutine.
    /// </summary>
    public static bool isMovingPack
    {
        get
        {
            return (__hInstance != null) && __hInstance._isMovingPack;
        }
    }

    private bool _isRunningItem = false;
    /// <summary>
    /// Other code sets this; once AsyncRunActiveScenario sees it true, its loop ends and nothing
    /// here starts it again.
    /// </summary>
    public static bool isRunningItem
    {
        get
        {
            return (__hInstance != null) && __hInstance._isRunningItem;
        }

        set
        {
            if (__hInstance != null)
                __hInstance._isRunningItem = value;
        }
    }

    private RaycastHit __hit;

    /// <summary>
    /// Optimized "for" command.
    /// </summary>
    private Vector3 _v_cached = Vector3.zero;
    /// <summary>
    /// Reused screen point whose z stays 0, used to build the ray in TouchInLockArea.
    /// </summary>
    private Vector3 __touchLocation = Vector3.zero;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Returns true when the ray through the touch point hits the Collider of any non-null
    /// tkIgnoreBounds entry within _colliderDistance; the pan handler drops touches that start over
    /// these areas. Each non-null entry needs a Collider.
    /// </summary>
    private bool TouchInLockArea(Vector2 touchLocation)
    {
        this.__touchLocation.x = touchLocation.x;
        this.__touchLocation.y = touchLocation.y;

        Ray ray = workCamera.ScreenPointToRay(this.__touchLocation);
        for (int i = 0; i < tkIgnoreBounds.Length; i++)
        {
            if (tkIgnoreBounds[i] != null)
            {
                if (tkIgnoreBounds[i].GetComponent<Collider>().Raycast(ray, out this.__hit, this._colliderDistance))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Set during pack moves and after the first pack jump. While set, lockItemController blocks
    /// taps, swipes and pans, and the activeItem setter does not broadcast.
    /// </summary>
    private bool _tapLock = false;
	/// <summary>
	/// Copied from AppSettings in Start; decides whether GetPurchases asks for a purchase view or a
	/// full-version view.
	/// </summary>
	private bool _iapEnable = false;
	/// <summary>
	/// The "UIContainer" child of the work camera, passed with both purchase-view broadcasts.
	/// </summary>
	private GameObject uiContainer = null;

    /// <summary>
    /// Remove kristal clicks.
    /// </summary>
    private void RemoveRecognizers()
    {
        // Each recognizer is removed and set to null, so calling this twice (AddRecognizers, then
        // OnDestroy) does no harm.
        if (_tapRecognizer != null)
        {
            TouchKit.removeGestureRecognizer(_tapRecognizer);
            _tapRecognizer = null;
        }

        if (_panRecognizer != null)
        {
            TouchKit.removeGestureRecognizer(_panRecognizer);
            _panRecognizer = null;
        }

        if (_swipeRecognizer != null)
        {
            TouchKit.removeGestureRecognizer(_swipeRecognizer);
            _swipeRecognizer = null;
        }
    }

    /// <summary>
    /// Add TouchKit gestures recognizers. Pan - vertical pan gestures, Tap - tap on kristal gesture, swipe - swipe to start move gallary.
    /// </summary>
    private void AddRecognizers()
    {
        // Clears any earlier recognizers so a second call does not register duplicates.
        this.RemoveRecognizers();

        // A short drag only advances a slot when the active box stays within 45% of a slot from
        // centre, e.g. 270 units for a 600-unit slot.
        float shortPushRange = 0.45f * this._itemWFull;
        float doubleTapMaxTime = 1.1f;
        float swipeStartTime = Time.time;
        // Local variables captured by all three handlers: the swipe handler writes swipeVelocity
        // and swipeStartTime, and the pan-complete handler reads them.
        float velocity = TouchKit.instance.pixelsToUnityUnitsMultiplier.x;
        float pixelIsPerCm = TouchKit.instance.ScreenPixelsPerCm;

        float swipeVelocity = 0.0f;
        float swipeSmoothDistance = shortPushRange / pixelIsPerCm;
        // All three recognizers react only inside this screen rect: three slots wide and the
        // gallery height, turned into pixels with _multiplyUnits and placed at the screen point of
        // the gallery bounds centre.
        TKRect clampRect = new TKRect(_multiplyUnits.x * _galleryBounds.size.x, _multiplyUnits.y * _galleryBounds.size.y,
                                                workCamera.WorldToScreenPoint(_galleryBounds.center));

        // Tap end clears any pending swipe velocity and passes the screen point, with z 0, to
        // OnBoxTap.
        _tapRecognizer = new TKTapRecognizer(0.8f, doubleTapMaxTime);
        _tapRecognizer.boundaryFrame = clampRect;
        _tapRecognizer.gestureRecognizedEvent += (r) =>
        {
            if (r.state == TKGestureRecognizerState.Ended)
            {
                swipeVelocity = 0.0f;
                Vector2 mousePos = r.touchLocation();
                OnBoxTap(new Vector3(mousePos.x, mousePos.y, 0.0f));
            }
        };

        // Horizontal swipes only. When a swipe ends, it stores a signed velocity in units
        // (negative for left) and the time; while input is locked the velocity is only reset.
        _swipeRecognizer = new TKSwipeRecognizer(TKSwipeDirection.Left | TKSwipeDirection.Right, 1.0f, 1.5f);
        _swipeRecognizer.boundaryFrame = clampRect;
        _swipeRecognizer.gestureRecognizedEvent += (r) =>
        {
            swipeVelocity = 0.0f;

            if (this.lockItemController)
                return;

            if (r.state == TKGestureRecognizerState.Ended)
            {
                swipeVelocity = +velocity * r.swipeVelocity * pixelIsPerCm;
                swipeStartTime = Time.time;

                if (r.completedSwipeDirection == TKSwipeDirection.Left)
                    swipeVelocity = -swipeVelocity;
            }
        };

        // noPan and panStarting carry state between pan events; prevItem is the active box when
        // the current pan began.
        bool noPan = true;
        bool panStarting = false;
        GameObject prevItem = this._activeItem;
        _panRecognizer = new TKPanRecognizer(0.5f);
        _panRecognizer.boundaryFrame = clampRect;
        // Each pan step clears _smoothIsMoving, so a running AsyncMoveBetweenPoints stops on its
        // next frame, then shifts the gallery by the pan delta times the pixel-to-unit factor.
        _panRecognizer.gestureRecognizedEvent += (r) =>
        {
            if ((this.lockItemController) || (TouchInLockArea(r.touchLocation())))
                return;

            this._smoothIsMoving = false;
            noPan = false;
            if (!panStarting)
            {
                panStarting = true;
                prevItem = this._activeItem;
            }

            this._v_cached = this.transform.localPosition;
            this._v_cached.x += velocity * r.deltaTranslation.x;

            this.UpdateScrollBox(this._v_cached);
        };

        // When a pan ends, works out idx, a number of slots to fling, and animates the gallery so
        // the active box moves by its world x back toward centre and then idx slots; with idx 0
        // this centres the active box.
        _panRecognizer.gestureCompleteEvent += (r) =>
        {
            panStarting = false;

            if ((this.lockItemController) || (this._activeItem == null))
                return;

            if (noPan)
                return;

            int idx = 0;
            float timeSwipe = Time.time - swipeStartTime;
            float _velocity = Mathf.Abs(swipeVelocity);

            // A fling counts only if the swipe ended within timeSwipeReaction (0.25) of the pan
            // end. Below speed 4200 half the velocity is used, below 6500 all of it, above that
            // 1.5 times; e.g. velocity 3600 with a 600 slot gives 0.5 * 3600 / 600 = 3 slots.
            if (timeSwipe <= timeSwipeReaction)
            {
                if (_velocity < 4200.0f)
                {
                    idx = Mathf.RoundToInt(0.5f * swipeVelocity / this._itemWFull);
                }
                else if (_velocity < 6500.0f)
                {
                    idx = Mathf.RoundToInt(swipeVelocity / this._itemWFull);
                }
                else
                {
                    idx = Mathf.RoundToInt(1.5f * swipeVelocity / this._itemWFull);
                }
            }

            swipeVelocity = 0.0f;

            float swipeTime = 0.5f;
            // With no fling, a drag of at least one unit that leaves the active box near centre
            // and within one slot of where the pan began still moves one slot in the drag
            // direction.
            if (idx == 0)
            {

                if ((Mathf.Abs(this._activeItem.transform.position.x) < shortPushRange) && (Mathf.Abs(r.deltaTranslation.x) >= 1.0f))
                {
                    if (Mathf.Abs(prevItem.transform.position.x - this._activeItem.transform.position.x) < this._itemWFull)
                        idx = (int)Mathf.Sign(r.deltaTranslation.x);
                }
            }
            else
            {
                // Longer flings take longer: idx 3 gives 0.4 + 0.3 = 0.7 s; the result is clamped
                // to 0.5..0.8, so negative idx gives 0.5.
                swipeTime = Mathf.Clamp(0.4f + 0.1f * idx, 0.5f, 0.8f);
            }

            this._v_cached = this.transform.localPosition;
            this._v_cached.x -= this._activeItem.transform.position.x - idx * this._itemWFull;
            this._smoothIsMoving = true;
            noPan = true;

            // AsyncMoveBetweenPoints leaves at once unless _smoothIsMoving is true, which is why
            // the flag is set just before this call.
            StartCoroutine(AsyncMoveBetweenPoints(this.transform.localPosition, this._v_cached, swipeTime));

        };

        TouchKit.addGestureRecognizer(_panRecognizer);
        TouchKit.addGestureRecognizer(_swipeRecognizer);
        TouchKit.addGestureRecognizer(_tapRecognizer);

    }

    /// <summary>
    /// Move galleries
    /// </summary>
    /// <param name="newPosition">New transform.position.</param>
    private void UpdateScrollBox(Vector3 newPosition)
    {
        // Before moving the transform, checks whether the move reaches the end of the laid-out
        // boxes in that direction. If it does, boxes from the far end jump one lap
        // (__galleryShift) to the near end, _items is rebuilt with the new keys, and __recalcRange
        // is set so the min and max are recomputed.
        Vector3 curPos = this.transform.localPosition;
        if (newPosition.x > curPos.x)
        {
            // Moving right: every box whose key is more than five slots past the leftmost key
            // jumps one lap left; e.g. min -9000, slot 600 gives veryMin -6000, and a box at 3000
            // goes to -15000.
            if (newPosition.x + __maxLocal >= __galleryLength - _itemWFull)
            {
                __recalcRange = true;

                int veryMin = (int)__minLocal + 5 * (int)_itemWFull;
                SortedDictionary<int, GameObject> newSorted = new SortedDictionary<int, GameObject>();
                foreach (var key in this._items.Keys)
                {
                    if (key > veryMin)
                    {
                        Vector3 posInPack = this._items[key].transform.localPosition;
                        posInPack.x -= __galleryShift;
                        this._items[key].transform.localPosition = posInPack;
                    }
                    newSorted.Add((int)this._items[key].transform.localPosition.x, this._items[key]);
                }
                this._items.Clear();
                this._items = null;
                this._items = newSorted;
            }
        }
        else if (newPosition.x < curPos.x)
        {
            // Moving left is the mirror case: boxes more than five slots before the rightmost key
            // jump one lap right.
            if (-newPosition.x - __minLocal >= __galleryLength - _itemWFull)
            {
                __recalcRange = true;

                int veryMax = (int)__maxLocal - 5 * (int)_itemWFull;
                SortedDictionary<int, GameObject> newSorted = new SortedDictionary<int, GameObject>();
                foreach (var key in this._items.Keys)
                {
                    if (key < veryMax)
                    {
                        Vector3 posInPack = this._items[key].transform.localPosition;
                        posInPack.x += __galleryShift;
                        this._items[key].transform.localPosition = posInPack;
                    }
                    newSorted.Add((int)this._items[key].transform.localPosition.x, this._items[key]);
                }
                this._items.Clear();
                this._items = null;
                this._items = newSorted;
            }
        }

        // Set after any recycling so UpdateItemInGallery reads world positions for the new
        // placement.
        this.transform.localPosition = newPosition;

        this.UpdateItemInGallery();
    }

    /// <summary>
    /// Start scenario on box in galllery.
    /// </summary>
    private void UpdateItemInGallery()
    {
        // The first key of the sorted dictionary is the leftmost box; it seeds the active box when
        // there is none and seeds the min and max scan.
        int firstIdx = 0;
        foreach (var key in this._items.Keys)
        {
            firstIdx = key;
            break;
        }


        if (this._activeItem == null)
        {
            this.activeItem = this._items[firstIdx];
        }

        if (__recalcRange)
        {
            this.__minLocal = this._items[firstIdx].transform.localPosition.x;
            if (!int.TryParse(this._items[firstIdx].tag, out this._startPack))
            {
                this._startPack = 0;
            }

            this.__maxLocal = this._items[firstIdx].transform.localPosition.x;
            if (!int.TryParse(this._items[firstIdx].tag, out this._endPack))
            {
                this._endPack = 4;
            }
        }

        // Each box that is strictly closer to world x 0 than the current active box replaces it,
        // so after the loop the nearest box is active (ties keep the earlier one). Scale is 1 +
        // growth * sin((x1 - |x|) / x1 * pi/2); with growth 0.2 and x1 400, a box at x 200 gets
        // about 1.14, a box at 0 gets 1.2, and one at 400 or beyond stays 1.
        foreach (GameObject item in this._items.Values)
        {
            float curLocal;
            if (__recalcRange)
            {
                curLocal = item.transform.localPosition.x;
            
                if (curLocal < this.__minLocal)
                {
                    this.__minLocal = curLocal;
                    if (!int.TryParse(item.tag, out this._startPack))
                    {
                        this._startPack = 0;
                    }
                }

                if (curLocal > this.__maxLocal)
                {
                    this.__maxLocal = curLocal;
                    if (!int.TryParse(item.tag, out this._endPack))
                    {
                        this._endPack = 4;
                    }
                }
            }

            curLocal = item.transform.position.x;
            if (Mathf.Abs(this._activeItem.transform.position.x) > Mathf.Abs(curLocal))
            {
                this.activeItem = item;
            }

            float t = 1.0f;
            if (Mathf.Abs(curLocal) < this._x1)
            {
                t += this.activeItemGrowth * Mathf.Sin((this._x1 - Mathf.Abs(curLocal)) / this._x1 * PI05);
            }
            item.transform.localScale = new Vector3(t, t, 1.0f);
        }

        __recalcRange = false;
    }

    /// <summary>
    /// Run animation active box.
    /// </summary>
    IEnumerator AsyncRunActiveScenario()
    {
        // The first yield waits one frame; each idle pause is random, between 5 and 7.5 s.
        yield return null;
        float timeInterval = UnityEngine.Random.Range(5.0f, 7.5f);

        // Checks once a second. When the pause has passed since the last move or broadcast, it
        // waits for smooth moves and locks to end, then broadcasts the active box's item (child 1
        // when child 0's name contains "lockItem") and starts a new pause. The move coroutines
        // also reset the timer, so this fires only after the gallery has been still for a while.
        while (!_isRunningItem)
        {
            yield return new WaitForSeconds(1.0f);
            if ((Time.time - _lastTimeOfStartActScenario > timeInterval) && (this._activeItem != null))
            {
                while (this._smoothIsMoving || this.lockItemController)
                    yield return null;

                if (!_isRunningItem)
                {
                    if (Messenger.eventTable.ContainsKey("MiniOnActiveItem"))
                    {
                        var item = this._activeItem.transform.GetChild(0).gameObject ;
                        if( item.name.Contains("lockItem") )
                        {
                            item = this._activeItem.transform.GetChild(1).gameObject ; 
                        }
                        Messenger.Broadcast<GameObject>("MiniOnActiveItem", item);
                    }
                    _lastTimeOfStartActScenario = Time.time;
                    timeInterval = UnityEngine.Random.Range(5.0f, 7.5f);
                }
            }
        }
    }

    /// <summary>
    /// Animate scrolling one item.
    /// </summary>
    /// <param name="start">Start vector.</param>
    /// <param name="end">End vector.</param> 
    /// <param name="time">sin(arccos(1-t))</param>
    /// <returns></returns>
    IEnumerator AsyncMoveBetweenPoints(Vector3 start, Vector3 end, float time)
    {
        // A pan started before the first frame clears the flag; a pan during the loop stops the
        // coroutine early, and then neither end broadcast is sent.
        if (!this._smoothIsMoving)
        {
            yield break;
        }

        float t = 0.0f;
        Vector3 move = end - start;

        this.UpdateScrollBox(this.transform.localPosition);

        while (t < 1.0f)
        {
            if (!this._smoothIsMoving)
            {
                yield break;
            }
            // Progress goes from 0 to 1 over time seconds, and position = start + move *
            // sin(acos(1 - t)) = start + move * sqrt(1 - (1 - t)^2); at t = 0.5 the move is about
            // 87% done, so it starts fast and ends slow.
            t += Time.deltaTime * (1 / time);
            this.UpdateScrollBox(move * Mathf.Sin(Mathf.Acos(1.0f - t)) + start);

            yield return null;
        }

        // Snaps exactly to the end, clears the flag, resets the idle timer, then announces the new
        // active item and pack.
        this.UpdateScrollBox(end);
        this._smoothIsMoving = false;
        this._lastTimeOfStartActScenario = Time.time;

        if (Messenger.eventTable.ContainsKey("MiniOnActiveItem"))
        {
            var item = this._activeItem.transform.GetChild(0).gameObject ;
            if( item.name.Contains("lockItem") )
            {
                item = this._activeItem.transform.GetChild(1).gameObject ; 
            }
            Messenger.Broadcast<GameObject>("MiniOnActiveItem", item);
        }

        if (Messenger.eventTable.ContainsKey("MiniOnSelectPack"))
        {
            Messenger.Broadcast<int>("MiniOnSelectPack", this._packIndex);
        }
    }

    /// <summary>
    /// Animate scrolling gallery.
    /// </summary>
    /// <param name="start">Start vector.</param>
    /// <param name="end">End vector.</param> 
    /// <param name="time">sin(arccos(1-t))</param>
    /// <returns></returns>
    IEnumerator AsyncMovePack(Vector3 start, Vector3 end, float time)
    {
        // Same easing as AsyncMoveBetweenPoints, but it cannot be cancelled: _tapLock blocks pans
        // for the whole move. Both flags are cleared before the broadcasts, so listeners see the
        // gallery already idle.
        _tapLock = true;
        _isMovingPack = true;

        float t = 0.0f;

        UpdateScrollBox(this.transform.localPosition);
        Vector3 move = end - start;
        while (t < 1.0f)
        {
            t += Time.deltaTime * (1 / time);
            UpdateScrollBox(move * Mathf.Sin(Mathf.Acos(1.0f - t)) + start);
            yield return null;
        }

        UpdateScrollBox(end);
        _lastTimeOfStartActScenario = Time.time;

        _tapLock = false;
        _isMovingPack = false;

        if (Messenger.eventTable.ContainsKey("MiniOnActiveItem"))
        {
            var item = this._activeItem.transform.GetChild(0).gameObject ;
            if( item.name.Contains("lockItem") )
            {
                item = this._activeItem.transform.GetChild(1).gameObject ; 
            }
            Messenger.Broadcast<GameObject>("MiniOnActiveItem", item);
        }

        if (Messenger.eventTable.ContainsKey("MiniOnSelectPack"))
        {
            Messenger.Broadcast<int>("MiniOnSelectPack", this._packIndex);
        }
    }

    /// <summary>
    /// True while _tapLock is set or the app state shows a UI view; needs _appState, which Start
    /// assigns.
    /// </summary>
    private bool lockItemController
    {
        get
        {
            return (this._tapLock || (this._appState.IsShowUIView));
        }
    }

    /// <summary>
    /// Tap to box event, start game scenario or scrolling to this narbour pack.
    /// </summary>
    /// <param name="mousePos">Mouse position.</param>
    private void OnBoxTap(Vector3 mousePos)
    {
        // A tap on the active box starts a game, opens the draw item or opens a purchase view; a
        // tap on a neighbour box moves the gallery one slot.
        if ((this.lockItemController) || (this._activeItem == null))
        {
            return;
        }

        RaycastHit hit;
        if (this._activeItem.GetComponent<Collider>().Raycast(workCamera.ScreenPointToRay(mousePos), out hit, _colliderDistance))
        {
            // Goes ahead when a "MiniOnStartGame" listener exists or in speed-simple-draw mode.
            if (Messenger.eventTable.ContainsKey("MiniOnStartGame") || Statue.IsSpeedSimpleDraw)
            {
                MgAudioHelper.Click();
                var name = _activeItem.name;
                // Box names are "<source name>$<i>" from Start, so args[1] is the box's creation
                // index, e.g. "Box$12" gives 12.
                var args = name.Split('$');
                int idx = int.Parse(args[1]) ;
                GameObject item = null;
                // Speed mode: finds or creates under mainSO an object named by the index (taken
                // from the pool path "DrawItem/<idx>", kept hidden until IE shows it 0.1 s later),
                // makes it the SimpleDrawModel current object, and calls the box's UIGalleryItem.
                // item stays null when that object already exists, so the lock check below is
                // skipped for it.
                if (Statue.IsSpeedSimpleDraw)
                {
                    Transform _itemTran = mainSO.transform.Find(idx.ToString());
                    if(_itemTran == null)
                    {
                        item = RPGPoolManager.Instance.CreateAsset("DrawItem/" + idx.ToString());
                        item.transform.parent = mainSO.transform ;
                        item.transform.localScale = Vector3.one ;
                        item.name = idx.ToString();
                        item.SetActive(false);
                        _itemTran = item.transform ;
                        StartCoroutine(IE(item));
                    }
                    CSingleton<SimpleDrawModel>.Instance.m_objCur = _itemTran.gameObject;

                    UIGalleryItem uiGalleryItem = _activeItem.GetComponent<UIGalleryItem>();
                    if (uiGalleryItem == null)
                    {
                        uiGalleryItem = _activeItem.AddComponent<UIGalleryItem>();
                        uiGalleryItem.persGoClone = item ;
                    }
                    uiGalleryItem.OnClick(idx);
                }
                else
                {
                    item = _activeItem.transform.GetChild(0).gameObject ;
                }

                // An active lock overlay opens the purchase flow for the box's pack tag and stops;
                // an inactive one means the real item is child 1.
                if( item != null && item.name.Contains("lockItem") )
                {
                    if( item.activeSelf )
                    {
                        int prodIdx;
                        if (int.TryParse(this._activeItem.tag, out prodIdx))
                        {
                            GetPurchases( prodIdx );
                        }

                        return ;
                    }

                    if( !Statue.IsSpeedSimpleDraw )
                        item = _activeItem.transform.GetChild(1).gameObject ;
                }

                // Broadcasts cpStampAction with Show and false before the game-start message.
                if (Messenger.eventTable.ContainsKey(AppState.EventTypes.cpStampAction))
                {
                    Messenger.Broadcast<CPStampAction, bool>(AppState.EventTypes.cpStampAction, CPStampAction.Show, false);
                }

                if(!Statue.IsSpeedSimpleDraw)
                    Messenger.Broadcast<GameObject>("MiniOnStartGame", item);

            }
        }
        else
        {
            // Neighbour tap: ignored while any move runs. It looks up the keys one slot either
            // side of the active box, e.g. slot 600 and active x 1200 check keys 1800 and 600. A
            // hit on the right neighbour moves the gallery left by one slot in 0.5 s.
            if (this._isMovingPack || this._smoothIsMoving)
            {
                return;
            }

            int valueIdx;
            valueIdx = (int)this._activeItem.transform.localPosition.x;

            #region Smooth move

            GameObject nextItem;

            Vector3 newPos = this.transform.localPosition;
            if (this._items.ContainsKey(valueIdx + (int)(_itemWFull)))
            {
                nextItem = this._items[valueIdx + (int)(_itemWFull)];
                if (nextItem.GetComponent<Collider>().Raycast(workCamera.ScreenPointToRay(mousePos), out hit, _colliderDistance))
                {
                    _tapLock = true;
                    this._isMovingPack = true;
                    newPos.x -= _itemWFull;
                    StartCoroutine(AsyncMovePack(this.transform.localPosition, newPos, 0.5f));
                    return;
                }
            }

            if (this._items.ContainsKey(valueIdx - (int)(_itemWFull)))
            {
                nextItem = this._items[valueIdx - (int)(_itemWFull)];
                if (nextItem.GetComponent<Collider>().Raycast(workCamera.ScreenPointToRay(mousePos), out hit, _colliderDistance))
                {
                    _tapLock = true;
                    this._isMovingPack = true;
                    newPos.x += _itemWFull;
                    StartCoroutine(AsyncMovePack(this.transform.localPosition, newPos, 0.5f));
                    return;
                }
            }

            #endregion Smooth move
        }
    }

    /// <summary>
    /// Scrolls to a pack and a box within it; it is called from Start and, from 3 after Awake, by
    /// "MiniOnClickPack". Pack indices outside 0..4 are ignored. The target x is minus the local x
    /// of the first object tagged with the pack number that is a direct child of this gallery,
    /// minus p_itemIndex slots.
    /// </summary>
    private void OnPackTap(int p_packIndex, int p_itemIndex)
    {
        if ((p_packIndex < 0) || (p_packIndex >= packCount))
            return;

        if ((this.lockItemController) || (this._smoothIsMoving) || (this._activeItem == null))
        {
            return;
        }

        Vector3 newPos;
        // Scrolling to the current position first runs recycling and refreshes the active box
        // before positions are read.
        this.UpdateScrollBox(this.transform.localPosition);
        newPos = this.transform.localPosition;

        GameObject[] pack = GameObject.FindGameObjectsWithTag(p_packIndex.ToString());
        if (pack != null && pack.Length > 0)
        {
            for (int i = 0; i < pack.Length; ++i)
            {
                if (pack[i].transform.parent == this.transform)
                {
                    newPos.x = -pack[i].transform.localPosition.x - p_itemIndex * this._itemWFull;
                    break;
                }
            }
        }

        // The first call jumps straight to the target and sets _tapLock until a WaitThenCallback
        // given 4 clears it.
        if (this.__firstClickToPack)
        {
            this.__firstClickToPack = false;
            this.UpdateScrollBox(newPos);
            this._tapLock = true;
            this.StartCoroutine(Mg.Game.MgCoroutineHelper.WaitThenCallback(4, () =>
            {
                this._tapLock = false;
            }));
            return;
        }

        var item = this._activeItem.transform.GetChild(0).gameObject ;
        if( item.name.Contains("lockItem") )
        {
            item = this._activeItem.transform.GetChild(1).gameObject ; 
        }

        // Box index is the third character of the active box's item name, 0 if that is not a
        // digit.
        if (!int.TryParse(item.name[2].ToString(), out this._itemIndex))
        {
            this._itemIndex = 0;
        }
        this._tapLock = true;
        _isMovingPack = true;
        // From box 2 or later, moving to the next pack in cyclic order (e.g. pack 4 to pack 0)
        // animates straight there in 0.8 - 0.1 * index seconds, e.g. 0.5 s for index 3.
        if ((this._itemIndex >= 2) && ((this._packIndex + 1) % packCount == p_packIndex))
        {
            StartCoroutine(AsyncMovePack(this.transform.localPosition, newPos, 0.8f - this._itemIndex*0.1f));
            return;
        }
       

        // Otherwise the gallery jumps 30 slots (one lap of packCount * itemInPack) away, to the
        // left when the target pack is not after the current one and to the right when it is, then
        // scrolls back to the target in 0.8 s; 0.8 later it broadcasts cpStampAction with Show and
        // true.
        Vector3 zeroPos = newPos;
        zeroPos.x = (p_packIndex <= this._packIndex) ? (newPos.x - packCount * itemInPack * this._itemWFull) : (newPos.x + packCount * itemInPack * this._itemWFull);
        this.UpdateScrollBox(zeroPos);
        StartCoroutine(AsyncMovePack(zeroPos, newPos, 0.8f));
        float time = 0.8f;
        this.StartCoroutine(Mg.Game.MgCoroutineHelper.WaitThenCallback(time, () =>
        {
            if (Messenger.eventTable.ContainsKey(AppState.EventTypes.cpStampAction))
            {
                Messenger.Broadcast<CPStampAction, bool>(AppState.EventTypes.cpStampAction, CPStampAction.Show, true);
            }
        }));
    }

    /// <summary>
    /// Product ids indexed by the pack number in a box tag; each entry's GetUnlock result decides
    /// whether that pack shows a lock overlay.
    /// </summary>
    private string[] __products = new string[] { "com.melrovik.drawing.mi.blue", "com.melrovik.drawing.mi.red", "com.melrovik.drawing.mi.orange", "com.melrovik.drawing.mi.green", "com.melrovik.drawing.mi.purple", "com.melrovik.drawing.mi.unlockfull" };

    /// <summary>
    /// Must run before the gallery is built, so Start calls it first. It clones every source prefab
    /// into the scene under this object's parent and swaps the clone into the array, so the lock
    /// overlay is added to the clone and not the prefab. A tag must parse to an index inside
    /// __products; when that product is locked, a lockItem clone is parented with the lockItem's
    /// local position and rotation, and every box Start makes from that pack inherits it.
    /// </summary>
    private void OnUnLockProducts()
    {
        for (int i = 0; i < sourceBoxes.Length; i++)
        {
            GameObject obj = Instantiate(sourceBoxes[i], Vector3.zero, Quaternion.identity) as GameObject;
            if (obj != null)
            {
                obj.name = sourceBoxes[i].name;
                obj.transform.parent = this.transform.parent;
                sourceBoxes[i] = obj;
            }
        }

        int boxIdx = 0;
        InAppProducts IAP = InAppProducts.instance;
        foreach (GameObject obj in sourceBoxes)
        {
            if (int.TryParse(obj.tag, out boxIdx) && (!IAP.GetUnlock( __products[boxIdx])))
            {
                GameObject o = Instantiate(lockItem, Vector3.zero, Quaternion.identity) as GameObject;
                if (o != null)
                {
                    o.name = lockItem.name;
					o.transform.parent = obj.transform ;
					o.transform.localPosition = lockItem.transform.localPosition; 
					o.transform.localRotation = lockItem.transform.localRotation;
				}
			}
		}
	}
    #endregion Methods

    #region IAP
	/// <summary>
	/// With IAP enabled, asks for a purchase view for that pack's product in uiContainer; otherwise
	/// asks for a full-version view. When no listener is registered, it only logs an error.
	/// </summary>
	void GetPurchases(int productIdx)
    {
		if (_iapEnable)
		{
			if (Messenger.eventTable.ContainsKey(AppState.EventTypes.iapCreateUIView))
			{
				Messenger.Broadcast<string, GameObject>(AppState.EventTypes.iapCreateUIView, __products[productIdx], uiContainer);
			}
			else
			{
				Debug.LogError(base.gameObject.name + ":IAPUILockButton: Not config InApp!".AddTime());
			}
		}
		else
		{
			if (Messenger.eventTable.ContainsKey(AppState.EventTypes.gfvCreateUIView))
			{
				Messenger.Broadcast<GameObject>(AppState.EventTypes.gfvCreateUIView, uiContainer);
			}
			else
			{
				Debug.LogError(base.gameObject.name + ":IAPUILockButton: Not config Get Full Version !".AddTime());
			}
		}
    }
    #region InApp Purchases

    /// <summary>
    /// Only a successful restore or purchase triggers a refresh; the product id is not used,
    /// because OnUnlockProduct checks every box again.
    /// </summary>
    void OnActionComplete(IAPAction command, string a_productId, bool didSucceed, string error )
    {
        if (!didSucceed)
            return ;

        if( (command == IAPAction.Restore) || (command == IAPAction.Purchase) )
        {
            this.OnUnlockProduct(true);
        }
    }

    void OnIdleRestored(string a_productId, bool didSucceed, string error)
    {
        if (!didSucceed)
            return;

        this.OnUnlockProduct(true);
    }

    /// <summary>
    /// Also the iapAfterCloseUIView listener. For each box whose pack product is now unlocked, it
    /// destroys child 0 if its name contains "lockItem"; other boxes are left as they are.
    /// </summary>
    void OnUnlockProduct(bool productRefreshed)
    {
        if (!productRefreshed)
            return;
		
		InAppProducts IAP = InAppProducts.instance;
        int itemIdx = 0;
        int count = __products.Length;
        foreach (var item in this._items)
        {
            if ((int.TryParse(item.Value.tag, out itemIdx)) && (IAP.GetUnlock(__products[itemIdx])))
            {
                var obj = item.Value.transform.GetChild(0).gameObject ;
                if( obj.name.Contains("lockItem") )
                {
                    Destroy(obj);
                }
            }
        }

    }

    #endregion
    #endregion IAP

    #region Unity Methods

    /// <summary>
    /// The IAP listeners are added at once; the "MiniOnClickPack" listener only after a
    /// WaitThenCallback given 3, so pack clicks sent before then are not received. OnDestroy
    /// removes all four.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Messenger.AddListener<bool>(AppState.EventTypes.iapAfterCloseUIView, OnUnlockProduct);
        Messenger.AddListener<IAPAction, string, bool, string>(AppState.EventTypes.iapActionComplete, OnActionComplete);
        Messenger.AddListener<string, bool, string>(AppState.EventTypes.iapIdleRestored, OnIdleRestored);
        this.StartCoroutine(MgCoroutineHelper.WaitThenCallback(3, () => 
        
        {
            Messenger.AddListener<int, int>("MiniOnClickPack", this.OnPackTap);
        }));
    }

    private void Start()
    {
        #region Init Variables
        
        Application.targetFrameRate = 60 ;
        MgScreenFaderController.Stop(); 
        _iapEnable = AppSettings.instance.IAP.enabled;
		OnUnLockProducts();
        _appState = GlobalSingletonBehaviour<AppState>.instance;
        this.__recalcRange = true;
        MiniGalleryController.__hInstance = this;
        // Gets last saves
        int startPackIndex = (AppSettings.instance.appInfo.activeAppType == MageAppType.Full ) ? 2 : 0 ;
        startPackIndex = PlayerPrefs.GetInt("MG_packIdx", startPackIndex);

        _itemIndex = PlayerPrefs.GetInt("MG_boxIdx", 0);

        // Work Camera.
        if (this.workCamera == null)
        {
            workCamera = Camera.main;
        }
        // Ray length grows by the camera far clip plane so raycasts reach across the whole view.
        _colliderDistance += this.workCamera.farClipPlane;
        // UI Container
        if (this.uiContainer == null)
        {
            uiContainer = workCamera.gameObject.FindChild("UIContainer");
        }
        // Find TK Bounds.
        if ((this.tkIgnoreBounds == null) || (this.tkIgnoreBounds.Length < 1))
        {
            tkIgnoreBounds = GameObject.FindGameObjectsWithTag("TKIgnoreBound");
        }
        if (this.tkIgnoreBounds == null)
        {
            tkIgnoreBounds = new GameObject[0];
        }

        #endregion Init Variables

        #region Init Gallery

        // Get size pack (bounds reliator).
        MageAppAspectRatio ar = this._appState.aspect;
        // An aspect with no entry falls back to AspectOthers, which the getter always provides.
        if (!ItemDistanceByAspect.ContainsKey(ar))
            ar = MageAppAspectRatio.AspectOthers;
        this._itemDistance = ItemDistanceByAspect[ar];

        // Slot geometry comes from the first source box's renderer: a 360-wide box with distance
        // 240 gives _itemWFull 600, and the gallery bounds are three slots wide.
        Bounds lastBounds = sourceBoxes[0].GetComponent<Renderer>().bounds;
        this._x1 = lastBounds.size.x;
        this._itemWFull = this._x1 + this._itemDistance;
        this._galerryH = lastBounds.size.y + 64.0f;
        // Get gallery bounds.
        this._galleryBounds = new Bounds(lastBounds.center, new Vector3(3 * this._itemWFull, this._galerryH, 0.0f));
        // Pixels per world unit for the orthographic camera; e.g. 1920 px wide, orthographic size
        // 540 and aspect 16/9 gives 1920 / 1920 = 1.
        this._multiplyUnits = new Vector2(Screen.width / (2 * workCamera.orthographicSize * workCamera.aspect), Screen.height / (2 * workCamera.orthographicSize));


        this._items = new SortedDictionary<int, GameObject>();

		mainSO = GameObject.Find("MainSceneObject") ;
		// Outside speed mode there is one box per child of MainSceneObject; speed mode keeps
		// countDraft (30 by default).
		if( !Statue.IsSpeedSimpleDraw )
		{
			countDraft = mainSO.transform.childCount ;
		}

        // With 30 boxes and a 600 slot, the span is 17400 and a lap is 18000; boxes are placed
        // from -(15 * 600) = -9000 up to 8400.
        this.__galleryLength = this._itemWFull * (countDraft - 1);
        this.__galleryShift = (int)this._itemWFull * countDraft;

        Vector3 spawnPos = Vector3.zero;
        spawnPos.x = -(countDraft/2) * this._itemWFull;

		// Speed mode gives each run of five boxes one pack, with pack 5 folded back to 0, e.g. i
		// 25..29 gives 0.
		for ( int i = 0; i < countDraft; ++i )
        {
			GameObject item = null ;
			int packIndex = 0 ;
			if( Statue.IsSpeedSimpleDraw )
			{
				packIndex = i/5 ;
				if( packIndex > 4 )
				{
					packIndex -= 5 ;
				}
			}
			else
			{
				item = this.mainSO.transform.GetChild(i).gameObject;
				// Pack comes from the first character of the scene child's name; digits outside
				// 0..4 become 0.
				packIndex = System.Convert.ToInt32(item.name[0].ToString());
				if( packIndex < 0 || packIndex > 4 )
				{
					packIndex = 0;
				}
			}

			GameObject gallerySourceBoxes = Instantiate( sourceBoxes[ packIndex ], Vector3.zero, Quaternion.identity) as GameObject;

			// This "$" suffix is what OnBoxTap splits to get the box index.
			gallerySourceBoxes.name = sourceBoxes[ packIndex ].name + "$" + i.ToString();

            // Keyed by the truncated spawn x, which is also the box's local x once it is parented
            // below.
            this._items.Add( (int)spawnPos.x, gallerySourceBoxes);
			gallerySourceBoxes.transform.parent = this.transform;
			gallerySourceBoxes.transform.localPosition = spawnPos;
			spawnPos.x += this._itemWFull;

            GameObject originalItem = null;
			// Outside speed mode, copies the scene child into the box at local zero, adds an empty
			// "sandBox" child, sets the MiniItemController source and pack, removes every Looker
			// component, and activates the copy.
			if( !Statue.IsSpeedSimpleDraw )
			{
				originalItem = Instantiate(item, Vector3.zero, Quaternion.identity) as GameObject;

				originalItem.transform.parent = gallerySourceBoxes.transform;
				originalItem.transform.localPosition = Vector3.zero;
				GameObject sandBox = new GameObject("sandBox");
				sandBox.transform.parent = originalItem.transform;

				var itemController = originalItem.GetComponent<MiniItemController>();
				itemController.source = item;
				itemController.packIndex = packIndex;
				Looker[] looks = originalItem.GetComponentsInChildren<Looker>(true);
				foreach (Looker l in looks)
				{
					DestroyObject(l);
				}

				originalItem.SetActive(true);
			}
        }

        // The source clones made in OnUnLockProducts are no longer needed once every box is built.
        for (int i = 0; i < sourceBoxes.Length; ++i)
        {
            DestroyObject(sourceBoxes[i]);
            sourceBoxes[i] = null;
        }
        #endregion

        this._lastTimeOfStartActScenario = Time.time;

        // Order matters: recognizers need the slot sizes, UpdateItemInGallery sets an active box
        // before OnPackTap (which does nothing without one), and the idle-animation coroutine
        // starts last.
        this.__firstClickToPack = true;
        this.AddRecognizers();
        this.UpdateItemInGallery();
        this.OnPackTap(startPackIndex, this._itemIndex);

        StartCoroutine(AsyncRunActiveScenario());
    }

    /// <summary>
    /// Saves the pack and box index that Start reads back. In speed mode the box index is the third
    /// character of the current SimpleDrawModel object's name (0 when the name is shorter or that
    /// character is not a digit); otherwise it comes from the active box's item name.
    /// </summary>
    private void OnDisable()
    {
        if (_activeItem != null)
        {
			if( Statue.IsSpeedSimpleDraw )
			{
				GameObject go = CSingleton<SimpleDrawModel>.Instance.m_objCur ;
				if( go != null )
				{
					if (go.name.Length < 3 || !int.TryParse(go.name[2].ToString(), out this._itemIndex))
					{
						this._itemIndex = 0;
					}
				}
			}else {
				var item = this._activeItem.transform.GetChild(0).gameObject ;
				if( item.name.Contains("lockItem") )
				{
					item = this._activeItem.transform.GetChild(1).gameObject ; 
				}

				if (!int.TryParse(item.name[2].ToString(), out this._itemIndex))
				{
					this._itemIndex = 0;
				}
			}

        }
        else
        {
            this._itemIndex = 0;
        }
        PlayerPrefs.SetInt("MG_packIdx", this._packIndex);
        PlayerPrefs.SetInt("MG_boxIdx", this._itemIndex);
        PlayerPrefs.Save(); 
    }

    /// <summary>
    /// Clears the static instance, removes each listener whose event still has an entry in the
    /// event table, and drops the gesture recognizers.
    /// </summary>
    private void OnDestroy()
    {
        MiniGalleryController.__hInstance = null;
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.iapAfterCloseUIView))
        {
            Messenger.RemoveListener<bool>(AppState.EventTypes.iapAfterCloseUIView, OnUnlockProduct);
        }
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.iapActionComplete))
        {
            Messenger.RemoveListener<IAPAction, string, bool, string>(AppState.EventTypes.iapActionComplete, OnActionComplete);
        }
        if (Messenger.eventTable.ContainsKey(AppState.EventTypes.iapIdleRestored))
        {
            Messenger.RemoveListener<string, bool, string>(AppState.EventTypes.iapIdleRestored, OnIdleRestored);
        }
        if (Messenger.eventTable.ContainsKey("MiniOnClickPack"))
        {
            Messenger.RemoveListener<int, int>("MiniOnClickPack", this.OnPackTap);
        }
        this.RemoveRecognizers();
    }
    #endregion Unity Methods

	/// <summary>
	/// Scene object found in Start: its children are the gallery sources outside speed mode, and
	/// the parent of created draw items in speed mode.
	/// </summary>
	GameObject mainSO ;
	WaitForSeconds ws = new WaitForSeconds(0.1f) ;
	/// <summary>
	/// Shows a newly created draw item one cached 0.1 s wait after OnBoxTap hid it.
	/// </summary>
	IEnumerator IE( GameObject obj )
	{
		yield return ws;
		obj.SetActive(true) ;
	}
}
