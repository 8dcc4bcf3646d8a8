using UnityEngine;

/// <summary>
/// Marks the object of a view opener; UIViewRecognizer looks it up beside itself.
/// </summary>
public class OpenUIView : MonoBehaviour
{
}
