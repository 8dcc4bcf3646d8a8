using UnityEngine;

/// <summary>
/// Marks a part of a gallery item's scene that looks around during the game; the gallery strips
/// these from its copies (MiniGalleryController, UIGalleryItem).
/// </summary>
public class Looker : MonoBehaviour
{
}
