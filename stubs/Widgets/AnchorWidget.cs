// Stand-in for the anchoring widget of the UI plug-in: a plain component that the game only disables.
using UnityEngine;

public class AnchorWidget : MonoBehaviour
{
}
