/*
 * Receives custom actions from in-app message buttons and opens each one as a URL, ignoring a URI
 * format error.
 */
using SwrveUnity.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Callback class for in-app message buttons.
/// </summary>
public class SwrveButtonListener : MonoBehaviour, ISwrveCustomButtonListener
{
    #region ISwrveCustomButtonListener

    /// <inheritdoc/>
    public void OnAction(string customAction)
    {
        HandleDeeplink(customAction);
    }

    private void HandleDeeplink(string deeplink)
    {
        try
        {
            Application.OpenURL(deeplink);
        }
        catch (UriFormatException)
        {
        }
    }

    #endregion

    /// <summary>
    /// Waits until the end of the frame, then sends the named event with its payload through the
    /// SDK.
    /// </summary>
    IEnumerator DelayedNamedEvent(string eventName, Dictionary<string, string> payload = null)
    {
        yield return new WaitForEndOfFrame();
        SwrveComponent.Instance.SDK.NamedEvent(eventName, payload);
    }
}
