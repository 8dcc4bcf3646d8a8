using UnityEngine;

/// <summary>
/// A sprite button of the in-game GUI, under a SpriteGUIController. CollisionMode says how the
/// pointer hits it: None never, Box within its renderer's bounds.
/// </summary>
public class SpriteGUIWidget : MonoBehaviour
{
    public enum CollisionModes
    {
        None,
        Box,
    }

    public CollisionModes CollisionMode = CollisionModes.Box;

    /// <summary>
    /// Whether the screen point hits the widget as seen by camera; depth is its distance in front of
    /// the camera.
    /// </summary>
    public bool HitTest(Camera camera, Vector3 screenPoint, out float depth)
    {
        depth = 0f;
        Renderer renderer = GetComponent<Renderer>();
        if (CollisionMode == CollisionModes.None || renderer == null)
        {
            return false;
        }
        Bounds b = renderer.bounds;
        depth = Vector3.Dot(b.center - camera.transform.position, camera.transform.forward);
        Vector3 p = camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
        return depth > 0f && p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
    }
}
