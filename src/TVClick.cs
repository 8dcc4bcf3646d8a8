/*
 * Moves a rigidbody cursor with the arrow keys and lets a confirm key press the UI element under
 * it. FixedUpdate steps the body toward dest, which a held arrow key resets each physics step to a
 * tenth of a unit from the current position. Each frame RayOnClick casts a camera ray through the
 * cursor, clicks a Button or focuses an InputField on a confirm key, and publishes the hit
 * object's direction in the static tvNowState. OnTriggerStay is a second click path, and
 * lastClickFrame keeps the two paths to one button invocation per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public enum TVState
{
    up,
    down,
    left,
    right,
    none,
}

public class TVClick : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; it falls back to none whenever the ray misses or hits an object not
    /// tagged TVState.
    /// </summary>
    public static TVState tvNowState = TVState.none;
    public float speed = 0.5f;//frame movement speed
    private Vector2 dest = Vector2.zero;
    private KeyCode DPAD_CENTER = (KeyCode)10;
    /// <summary>
    /// Starts at -1 so the first press always passes, since Time.frameCount is never negative.
    /// </summary>
    private int lastClickFrame = -1;

    // Use this for initialization
    void Start()
    {
        Debug.Log(Screen.width + " " + Screen.height);
        // Sets dest to the current position so the body stays still until an arrow key is held.
        dest = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        RayOnClick();
        
    }

    void FixedUpdate()
    {
        Vector2 p = Vector2.MoveTowards(transform.position, dest, speed);
        // Steps that would leave the box are dropped, so the body stops near the edge; for
        // example, a step to p.x = 8.8 is skipped.
        if (p.x > -8.7f && p.x < 8.7f && p.y > -5f && p.y < 4.5f)
        {
            GetComponent<Rigidbody>().MovePosition(p);
        }
        // Later checks overwrite earlier ones, so with several keys held the last wins, in the
        // order left, down, right, up.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            dest = (Vector2)transform.position + Vector2.up / 10;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            dest = (Vector2)transform.position + Vector2.right / 10;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            dest = (Vector2)transform.position - Vector2.up / 10;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            dest = (Vector2)transform.position - Vector2.right / 10;
        }

    }

    /// <summary>
    /// Linecasts from pos + dir back to pos and is true only when the first collider met is this
    /// object's own 2D collider.
    /// </summary>
    bool valid(Vector2 dir)
    {
        Vector2 pos = transform.position;
        RaycastHit2D hit = Physics2D.Linecast(pos + dir, pos);
        return (hit.collider == GetComponent<Collider2D>());
    }

    void OnTriggerStay(Collider collider)
    {
        // GetKeyDown, and at most one button click per frame, so a press invokes the button once.
        if (Input.GetKeyDown(KeyCode.Return) && lastClickFrame != Time.frameCount)
        {
            Debug.Log(collider.transform.name);
            Button button = collider.transform.GetComponent<Button>();
            if (button)
            {
                lastClickFrame = Time.frameCount;
                button.onClick.Invoke();
            }
        }
    }

    void RayOnClick()
    {
        // Projecting the cursor to screen space and back gives a ray from the camera that passes
        // through the cursor.
        Vector3 destination = Camera.main.WorldToScreenPoint(transform.position);
        Ray ray = Camera.main.ScreenPointToRay(destination);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
            {
                Debug.Log(hit.transform.name);
                if (hit.transform.GetComponent<Button>() && lastClickFrame != Time.frameCount)
                {
                    lastClickFrame = Time.frameCount;
                    hit.transform.GetComponent<Button>().onClick.Invoke();
                }
                if (hit.transform.GetComponent<InputField>())
                {
                    hit.transform.GetComponent<InputField>().ActivateInputField();
                }
            }

            // Direction comes from the hit object's name; any other name, or a missing tag, yields
            // none.
            if (hit.transform.tag == "TVState")
            {
                if (hit.transform.name.Equals("up"))
                {
                    tvNowState = TVState.up;
                }
                else if (hit.transform.name.Equals("down"))
                {
                    tvNowState = TVState.down;
                }
                else if (hit.transform.name.Equals("left"))
                {
                    tvNowState = TVState.left;
                }
                else if (hit.transform.name.Equals("right"))
                {
                    tvNowState = TVState.right;
                }
                else
                {
                    tvNowState = TVState.none;
                }
            }
            else
            {
                tvNowState = TVState.none;
            }
        }
        else
        {
            tvNowState = TVState.none;
        }
    }
}
