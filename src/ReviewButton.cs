using UnityEngine;
using FullInspector;

/// <summary>
/// Кнопка позволяет перейти в магазин приложений для выставления отзыва по данному приложению.
/// </summary>
[DisallowMultipleComponent]
public class ReviewButton : BaseOpenUrlButton
{
    /// <summary>
    /// The format string has no {0}, so appId is not inserted and the same link is always returned.
    /// </summary>
    private const string UrlRate = "http://www.apps-portal.example/";
    public override string GetUri()
    {
        return string.Format(UrlRate, AppSettings.instance.appInfo.appId);
    }
}
