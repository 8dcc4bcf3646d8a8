using UnityEngine;

/// <summary>
/// Closes the in-app web page and returns to the app.
/// </summary>
public class ReturnBtn : MonoBehaviour
{
    private HudInit HudInitSc;
    private UniWebView UniWebViewSc;

    void Awake()
    {
        HudInitSc = Camera.main.GetComponent<HudInit>();
        UniWebViewSc = HudInitSc.UniWebViewObj.GetComponent<UniWebView>();
    }

    void OnClick()
    {
        //Aqui cerrar la vista de UniWebView y volver a la app
        HudInitSc.Panel_WEB.SetActive(false);
        // Turns off the panel, view and object that openUrl turned on.
        UniWebViewSc.Hide();
        HudInitSc.UniWebViewObj.SetActive(false);
    }
}
