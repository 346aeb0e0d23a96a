/*
 * Drives the Swrve analytics SDK on Android with GCM push, as one implementation of the Swrve base
 * class. Init runs three steps in order. Push setup writes the sender ID, notification title and
 * push event set into the shared SwrveComponent config and attaches a push listener. Messaging
 * setup attaches the global message and button listeners, and the SDK is then started with sandbox
 * or production credentials. The other overrides pass events, user attributes, currency activity,
 * Google Play purchases and resource lookups directly to the SDK on that singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SwrveUnityMiniJSON;

public class SwrveAndroid : Swrve
{
	private const int SANDBOX_ANDROID_APP_ID = 0;
	private const string SANDBOX_ANDROID_API_KEY = "YOUR_SANDBOX_API_KEY";
	private const int PRODUCTION_ANDROID_APP_ID = 0;
	private const string PRODUCTION_ANDROID_API_KEY = "YOUR_PRODUCTION_API_KEY";
	private const string SENDER_ID = "YOUR_GCM_SENDER_ID";

	public SwrveAndroid ()
	{
	}

	/// <summary>
	/// Push and messaging setup write to Config and SDK before InitSDK calls Init, so those values
	/// are in place when the SDK is started.
	/// </summary>
	public override void Init (bool isSandbox)
	{
		// Setup Swrve
		InitPushNotification ();
		InitMessaging ();
		InitSDK (isSandbox);
	}

	private void InitPushNotification ()
	{
		SwrveComponent.Instance.Config.PushNotificationEnabled = true; 
		
		// Enable push notification related information
		SwrveComponent.Instance.Config.GCMSenderId = SENDER_ID;
		SwrveComponent.Instance.Config.GCMPushNotificationTitle = "$PUSH_NOTIFICATION_TITLE";
		// Only custom_event is listed, and any name added here joins the set assigned to
		// PushNotificationEvents.
		HashSet<string> pushEvents = new HashSet<string> ();
		pushEvents.Add ("custom_event");
		SwrveComponent.Instance.Config.PushNotificationEvents = pushEvents; // Whichever events should be sent to Swrve automatically

		SwrveComponent.Instance.SDK.PushNotificationListener = new SwrvePushNotifListener ();
	}

	private void InitMessaging ()
	{
		SwrveComponent.Instance.SDK.GlobalMessageListener = new SwrveMessageListener ();
		SwrveComponent.Instance.SDK.GlobalCustomButtonListener = new SwrveButtonListener ();
	}

	private void InitSDK (bool isSandbox)
	{
		if (isSandbox) {
			SwrveComponent.Instance.Init (SANDBOX_ANDROID_APP_ID, SANDBOX_ANDROID_API_KEY);
		} else {
			SwrveComponent.Instance.Init (PRODUCTION_ANDROID_APP_ID, PRODUCTION_ANDROID_API_KEY);
		}
	}

    public override void SendEvent(string eventName, Dictionary<string, string> payload = null) 
	{
		if (payload != null) {
			SwrveComponent.Instance.SDK.NamedEvent (eventName, payload);
		} else {
			SwrveComponent.Instance.SDK.NamedEvent (eventName, null);
		}
    }


    public override void UpdateUserProperties(Dictionary<string, string> attributes)
    {
		SwrveComponent.Instance.SDK.UserUpdate (attributes);
    }

    public override void UpdateUserProperties(String attribute, DateTime time)
    {
		SwrveComponent.Instance.SDK.UserUpdate (attribute, time);
    }

    public override void PurchaseWithSoftCurrency(String item, String currency, int cost, int quantity)
    {
		SwrveComponent.Instance.SDK.Purchase (item, currency, cost, quantity);
    }

    public override void GiveSoftCurrency(String currency, int quantity) 
    {
		SwrveComponent.Instance.SDK.CurrencyGiven (currency, quantity);
    }

	/// <summary>
	/// Receipt and signature go to IapGooglePlay unchanged, along with productId, cost and
	/// currency, and no quantity is passed.
	/// </summary>
	public override void IAP(string productId, double cost, string currency, string receipt, string signature) 
	{	
		SwrveComponent.Instance.SDK.IapGooglePlay (productId, cost, currency, receipt, signature);
	}

	public override T GetResource<T> (string resId, string attribute, T defaultValue)
	{
		SwrveUnity.ResourceManager.SwrveResourceManager resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
		return resourceManager.GetResourceAttribute<T> (resId, attribute, defaultValue);
	}
}
