using SwrveUnity.Messaging;

/// <summary>
/// Hooks for the SDK's message lifecycle; every one is empty for now, so showing a message does not
/// pause the game.
/// </summary>
public class SwrveMessageListener : ISwrveMessageListener
{
    public void OnShow(SwrveMessageFormat format)
    {
        // Messages that have been shown. E.g. to pause a game.
    }

    public void OnShowing(SwrveMessageFormat format)
    {
        // Called just before a message is shown, but we have not yet set to onShow (to be visible).
    }

    public void OnDismiss(SwrveMessageFormat format)
    {
        // Messages that have been dismissed. E.g. to unpause a game.
    }
}
