/*
 * Supplies the base button's URL from the AppSettings UI home setting.
 */
using UnityEngine;

public class UrlHomeButton : BaseOpenUrlButton {

    public override string GetUri()
    {
        return AppSettings.instance.UI.UrlHome;
    }
}
