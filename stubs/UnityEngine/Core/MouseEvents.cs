// Stand-in for Unity's mouse messages to colliders: the main camera's ray through Input.mousePosition picks the
// nearest 3D collider; a press sends it OnMouseDown, the release OnMouseUp and, still over it, OnMouseUpAsButton.
namespace UnityEngine
{
    internal static class MouseEvents
    {
        static GameObject pressed;

        internal static void Reset() { pressed = null; }

        static GameObject Under()
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            RaycastHit hit;
            return Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, cam.cullingMask & Physics.DefaultRaycastLayers)
                ? hit.collider.gameObject : null;
        }

        internal static void Send()
        {
            if (Input.GetMouseButtonDown(0))
            {
                pressed = Under();
                if (pressed != null) pressed.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                GameObject target = pressed;
                pressed = null;
                target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (target != null && Under() == target) target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
