using UnityEngine;
using UnityEngine.UI;

public class PixelMainMenu : MonoBehaviour
{
    public RectTransform mainButtons;

    public ScrollRect scrollRect;
    // Use this for initialization
    void Start()
    {
        // Binds the scroll view to the main button panel at startup.
        scrollRect.content = mainButtons;
    }

    // Update is called once per frame
    void Update()
    {
	
    }
}
