/*
 * Starts the Adjust SDK for Amazon builds by overriding the base helper's Init. GetConfig builds a
 * sandbox or production config with the same token, then sets the send behaviour and routes SDK
 * log messages to the Unity console.
 */
using UnityEngine;

public class AdjustAmazon : AdjustHelper
{
    const string AMAZON_APP_TOKEN = "YOUR_AMAZON_APP_TOKEN";
    public override void Init (bool isSandbox)
    {
        com.adjust.sdk.Adjust.start (GetConfig (isSandbox));
    }

    /// <summary>
    /// Sends events without buffering, keeps sending while the app is in the background, and opens
    /// deferred deep links automatically.
    /// </summary>
    com.adjust.sdk.AdjustConfig GetConfig (bool isSandbox)
    {
        com.adjust.sdk.AdjustConfig config;
        if (isSandbox) {
            config = new com.adjust.sdk.AdjustConfig (AMAZON_APP_TOKEN, com.adjust.sdk.AdjustEnvironment.Sandbox);
        } else {
            config = new com.adjust.sdk.AdjustConfig (AMAZON_APP_TOKEN, com.adjust.sdk.AdjustEnvironment.Production);
        }

        config.setEventBufferingEnabled (false);

        config.setSendInBackground (true);

        config.setLaunchDeferredDeeplink (true);

        // Change the log level.
        config.setLogLevel (com.adjust.sdk.AdjustLogLevel.Info);

        // Add log delegate.
        config.setLogDelegate ((string msg) => {
            Debug.Log (msg);
        });
        return config;
    }
}
