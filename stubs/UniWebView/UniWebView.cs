// Stand-in for the UniWebView 2 plug-in: a web view component that records the page it loads; a tapped link whose scheme is registered reaches OnReceivedMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewMessage
{
    public string rawMessage;
    public string scheme;

    public UniWebViewMessage(string raw)
    {
        rawMessage = raw;
        int colon = raw.IndexOf("://", StringComparison.Ordinal);
        scheme = colon > 0 ? raw.Substring(0, colon) : "";
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public event ReceivedMessageDelegate OnReceivedMessage;

    public string url;

    readonly List<string> schemes = new List<string> { "uniwebview" };

    // The page last loaded.
    public string loadedUrl { get; private set; }

    public void Load() { loadedUrl = url; }

    // Nothing is on screen here.
    public void Hide() { }

    public void AddUrlScheme(string scheme) { if (!schemes.Contains(scheme)) schemes.Add(scheme); }
    public void RemoveUrlScheme(string scheme) { schemes.Remove(scheme); }

    // The user taps a link in the page (a test's call): a registered scheme becomes a message, any other link is followed.
    public void TapLink(string link)
    {
        var message = new UniWebViewMessage(link);
        if (schemes.Contains(message.scheme)) OnReceivedMessage?.Invoke(this, message);
        else loadedUrl = link;
    }
}
