/*
 * Pinch-zooms Camera.main and pans this transform, only while setZoom(true) is in effect. Two
 * touches change Camera.main's orthographic size by the change in finger spread, then set it to
 * this object's camera size clamped between zoomMin and zoomMax. One touch moves the transform by
 * the drag from where it began, in viewport units. The local position is then clamped to a box
 * that grows as the view zooms in and shrinks to nothing at zoomMax.
 */
using UnityEngine;

public class ZoomScreen : MonoBehaviour
{
    private Vector3 dragOrigin;
    private float zoomDist;
    private bool zoomActif;

    public float zoomMin = 3.0f;
    public float zoomMax = 5.38f;
    public float zoomSpeed = 0.05f;
    public float zoomSpeedMobile = 0.01f;
    public float moveSpeed = 1.5f;
    public float moveSpeedMobile = 0.5f;
    public float moveRatioX = 1.75f;
    public float moveRatioY = 1f;


    void Start()
    {

    }

    public void setZoom(bool actif)
    {
        zoomActif = actif;
        if (!zoomActif)
        {
            // Turning zoom off recentres the view and restores the widest size.
            transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
            Camera.main.orthographicSize = zoomMax;
        }
    }

    public bool isZoomAcvtif()
    {
        return zoomActif;
    }

    void Update()
    {

        if (zoomActif)
        {

            if (Input.touchCount == 2)
            {

                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                Camera.main.orthographicSize += deltaMagnitudeDiff * zoomSpeedMobile;
                Camera.main.orthographicSize = Mathf.Clamp(GetComponent<Camera>().orthographicSize, zoomMin, zoomMax);

            }
            // With zoomMax 5.38 and size 3.0, zoomDist is 2.38, allowing x within ±4.165 and y
            // within ±2.38; at full zoom-out both limits are 0.
            zoomDist = zoomMax - Camera.main.orthographicSize;

            if (Input.touchCount == 1)
            {
                Touch oneTouch = Input.GetTouch(0);
                if (oneTouch.phase == TouchPhase.Began)
                {
                    dragOrigin = oneTouch.position;
                    // The Began frame only records the origin; the early return also skips the
                    // position clamp for that frame.
                    return;
                }
                Vector3 pos = new Vector3(oneTouch.position.x, oneTouch.position.y, 0);
                // The offset is measured from the drag start rather than the previous frame, so
                // the view keeps moving each frame while the finger stays away from the origin.
                Vector3 difference = Camera.main.ScreenToViewportPoint(pos - dragOrigin);
                Vector3 move = new Vector3(difference.x * moveSpeedMobile, difference.y * moveSpeedMobile, 0.0f);
                // Negated so the camera moves opposite to the finger and the content appears to
                // follow it.
                transform.Translate(-move, Space.World);
            }

            transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -zoomDist * moveRatioX, zoomDist * moveRatioX),
                Mathf.Clamp(transform.localPosition.y, -zoomDist * moveRatioY, zoomDist * moveRatioY),
                transform.localPosition.z);
        }

    }
}
