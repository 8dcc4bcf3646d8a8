/*
 * Guards web pages behind a random multi-finger swipe. openWithControlParental picks one of four
 * directions and a finger count of 2 or 3, writes the localized instruction to the popup label and
 * shows this panel; Update then watches for a fast, long swipe made with exactly that many touches
 * and, when its direction matches, openUrl loads the stored URL into the shared UniWebView and
 * hides the panel. openWithoutControlParental loads its URL straight away; a later web-view
 * message, while activeControleOnClick is set and the URL is the more-apps URL, closes the web
 * view and reopens the gate with the message text as the new URL.
 */
using System;
using UnityEngine;

public class ParentalControl : MonoBehaviour
{
    public GameObject Popup_ParentControl;
    private UniWebView UniWebViewSc;
    private HudInit HudInitSc;
    private int finger;
    private String UP = "UP";
    private String DOWN = "DOWN";
    private String LEFT = "LEFT";
    private String RIGHT = "RIGHT";
    private int fingerMin = 2;
    private int fingerMax = 3;
    private int theDirection = -1;
    private Vector2 fingerStartPos = Vector2.zero;
    private float fingerStartTime;
    private float minSwipeDist = 200.0f;
    private float maxSwipeTime = 0.5f;
    private bool isSwipe = false;
    private String URL = String.Empty;
    private UILabel ParentControlLbl;
    private bool activeControleOnClick = false;
    /// <summary>
    /// Set at the end of Awake; openWithControlParental runs Awake itself while this is false, as
    /// Unity does not awaken an object that has never been active.
    /// </summary>
    private bool isAwake = false;
    /// <summary>
    /// Localized instructions contain this token; openWithControlParental splits on it and puts the
    /// finger count in its place.
    /// </summary>
    private string[] stringSeparators = new string[] { "]x[" };

    void Awake()
    {
        HudInitSc = Camera.main.GetComponent<HudInit>();
        ParentControlLbl = Popup_ParentControl.GetComponent<UILabel>();
        UniWebViewSc = HudInitSc.UniWebViewObj.GetComponent<UniWebView>();
        UniWebViewSc.OnReceivedMessage += OnReceivedMessage;
        isAwake = true;
    }

    public void setActiveControleOnClick(bool active)
    {
        activeControleOnClick = active;
    }

    public void openWithControlParental(String url)
    {
        if (!isAwake)
        {
            Awake();
        }
        URL = url;
        activeControleOnClick = false;
        gameObject.SetActive(true);
        // Integer Range excludes the upper bound, giving 0 UP, 1 DOWN, 2 LEFT or 3 RIGHT; Update's
        // swipe checks use the same numbering, and finger comes out as 2 or 3.
        theDirection = UnityEngine.Random.Range(0, 4);
        finger = UnityEngine.Random.Range(fingerMin, fingerMax + 1);
        string direction = String.Empty;
        if (theDirection == 0)
        {
            direction = UP;
        }
        else if (theDirection == 1)
        {
            direction = DOWN;
        }
        else if (theDirection == 2)
        {
            direction = LEFT;
        }
        else
        {
            direction = RIGHT;
        }
        string[] text = Localization.Localize(direction).Split(stringSeparators, StringSplitOptions.None);
        // Needs the localized string to contain the separator, or text[1] is out of range; for
        // example "A]x[B" with finger 3 becomes "A]3[B".
        string translate = text[0] + "]" + finger + "[" + text[1];
        ParentControlLbl.text = translate;
    }

    public void openWithoutControlParental(String url)
    {
        Awake();
        URL = url;
        activeControleOnClick = true;
        openUrl(true);
    }

    private void openUrl(bool moreApps)
    {
        UniWebViewSc.url = URL;
        HudInitSc.Panel_WEB.SetActive(true);
        HudInitSc.UniWebViewObj.SetActive(true);
        UniWebViewSc.Load();
        if (moreApps)
        {
            // Registering https as a scheme makes the web view report https navigations as
            // messages, which is what OnReceivedMessage reacts to.
            UniWebViewSc.AddUrlScheme("https");
        }
        // Deactivating the panel also stops Update, so the swipe check ends once a page opens.
        gameObject.SetActive(false);
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        // Only the more-apps page opened without the gate is intercepted; openWithControlParental
        // clears the flag, so later messages are ignored until the next ungated open.
        if (activeControleOnClick && URL == HudInitSc.getMoreAppsUrl())
        {
            UniWebViewSc.RemoveUrlScheme("https");
            HudInitSc.Panel_WEB.SetActive(false);
            UniWebViewSc.Hide();
            HudInitSc.UniWebViewObj.SetActive(false);
            openWithControlParental(message.rawMessage);
        }
    }

    void Update()
    {

        // The gesture is tracked only while the touch count equals the chosen finger count; finger
        // is 0 until a gate has been opened.
        if (gameObject.activeSelf && Input.touchCount == finger)
        {
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    // Start time and position are shared by all touches, so the last finger to
                    // begin sets them and each ending finger is measured from it.
                    case TouchPhase.Began:
                        isSwipe = true;
                        fingerStartTime = Time.time;
                        fingerStartPos = touch.position;
                        break;

                    case TouchPhase.Canceled:
                        isSwipe = false;
                        break;

                    case TouchPhase.Ended:

                        float gestureTime = Time.time - fingerStartTime;
                        float gestureDist = (touch.position - fingerStartPos).magnitude;
                        // A swipe counts when quicker than 0.5 s and longer than 200 pixels; 250
                        // px in 0.3 s passes, while 150 px fails.
                        if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
                        {
                            Vector2 direction = touch.position - fingerStartPos;
                            Vector2 swipeType = Vector2.zero;

                            // The dominant axis picks the direction: a move of (120, -300) is
                            // vertical with sign -1, which matches DOWN (1).
                            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                            {
                                swipeType = Vector2.right * Mathf.Sign(direction.x);
                            }
                            else
                            {
                                swipeType = Vector2.up * Mathf.Sign(direction.y);
                            }

                            if (swipeType.x != 0.0f)
                            {
                                if (swipeType.x > 0.0f)
                                {
                                    if (theDirection == 3 && Input.touchCount == finger)
                                    {
                                        openUrl(false);
                                    }
                                }
                                else if (theDirection == 2 && Input.touchCount == finger)
                                {
                                    openUrl(false);
                                }
                            }

                            if (swipeType.y != 0.0f)
                            {
                                if (swipeType.y > 0.0f)
                                {
                                    if (theDirection == 0 && Input.touchCount == finger)
                                    {
                                        openUrl(false);
                                    }
                                }
                                else if (theDirection == 1 && Input.touchCount == finger)
                                {
                                    openUrl(false);
                                }
                            }
                        }
                        break;
                }
            }
        }
    }
}
