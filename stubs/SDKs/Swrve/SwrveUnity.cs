// Stand-in for the SwrveUnity namespace of the Swrve Unity SDK: the config the game fills, the SDK object whose calls
// the game makes (each logged with Debug.Log; named events are also kept in a public list), the push provider enum and
// the push-notification listener interface.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SwrveUnity.Messaging;

namespace SwrveUnity
{
	public enum AndroidPushProvider
	{
		AMAZON_ADM
	}

	public interface ISwrvePushNotificationListener
	{
		void OnNotificationReceived(Dictionary<string, object> notificationJson);
		void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson);
	}

	public class SwrveConfig
	{
		public bool PushNotificationEnabled;
		public string GCMSenderId;
		public string GCMPushNotificationTitle;
		public string ADMPushNotificationTitle;
		public AndroidPushProvider? AndroidPushProvider;	// null until the game sets it
		public HashSet<string> PushNotificationEvents;
		public string AppStore;
	}

	public class SwrveSDK
	{
		public ISwrvePushNotificationListener PushNotificationListener;
		public ISwrveMessageListener GlobalMessageListener;
		public ISwrveCustomButtonListener GlobalCustomButtonListener;
		public global::SwrveUnity.ResourceManager.SwrveResourceManager ResourceManager = new global::SwrveUnity.ResourceManager.SwrveResourceManager();

		// What the game sent.
		public readonly List<(string Name, Dictionary<string, string> Payload)> NamedEvents = new List<(string, Dictionary<string, string>)>();

		public void NamedEvent(string name, Dictionary<string, string> payload)
		{
			NamedEvents.Add((name, payload));
			Debug.Log("Swrve NamedEvent " + name + " " + Text(payload));
		}

		public void UserUpdate(Dictionary<string, string> attributes)
		{
			Debug.Log("Swrve UserUpdate " + Text(attributes));
		}

		public void UserUpdate(string name, DateTime date)
		{
			Debug.Log("Swrve UserUpdate " + name + " = " + date.ToString("o"));
		}

		public void Purchase(string item, string currency, int cost, int quantity)
		{
			Debug.Log("Swrve Purchase " + item + " " + currency + " " + cost + " x" + quantity);
		}

		public void CurrencyGiven(string currency, int amount)
		{
			Debug.Log("Swrve CurrencyGiven " + currency + " " + amount);
		}

		public void Iap(int quantity, string productId, double cost, string currency)
		{
			Debug.Log("Swrve Iap " + quantity + " " + productId + " " + cost + " " + currency);
		}

		public void IapGooglePlay(string productId, double cost, string currency, string receipt, string signature)
		{
			Debug.Log("Swrve IapGooglePlay " + productId + " " + cost + " " + currency);
		}

		static string Text(Dictionary<string, string> d)
		{
			return d == null ? "{}" : "{" + string.Join(", ", d.Select(p => p.Key + "=" + p.Value)) + "}";
		}
	}
}

namespace SwrveUnity.ResourceManager
{
	public class SwrveResourceManager
	{
		// No resources are ever downloaded, so every attribute is the caller's default.
		public T GetResourceAttribute<T>(string resourceId, string attributeName, T defaultValue)
		{
			Debug.Log("Swrve GetResourceAttribute " + resourceId + "." + attributeName + " -> default " + defaultValue);
			return defaultValue;
		}
	}
}
