// Stand-in for the SwrveUnity.Messaging namespace of the Swrve Unity SDK: the listener interfaces the game implements
// and the message format they receive. No in-app messages are shown, so nothing calls them.
namespace SwrveUnity.Messaging
{
	public class SwrveMessageFormat
	{
	}

	public interface ISwrveMessageListener
	{
		void OnShow(SwrveMessageFormat format);
		void OnShowing(SwrveMessageFormat format);
		void OnDismiss(SwrveMessageFormat format);
	}

	public interface ISwrveCustomButtonListener
	{
		void OnAction(string customAction);
	}
}
