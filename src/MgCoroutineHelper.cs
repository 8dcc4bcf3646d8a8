using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that wait and then call back; start them with StartCoroutine.
/// </summary>
public class MgCoroutineHelper
{
    protected MgCoroutineHelper()
    {
    }

    /// <summary>
    /// Waits seconds of game time, then calls callback.
    /// </summary>
    public static IEnumerator WaitThenCallback(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }

    /// <summary>
    /// Waits for the end of the frame, then calls callback.
    /// </summary>
    public static IEnumerator WaitEndOfFrameThenCallback(Action callback)
    {
        yield return new WaitForEndOfFrame();
        callback();
    }
}

namespace Mg.Game
{
    /// <summary>
    /// The same helper under the name MiniGalleryController gives it.
    /// </summary>
    public class MgCoroutineHelper : global::MgCoroutineHelper
    {
    }
}
