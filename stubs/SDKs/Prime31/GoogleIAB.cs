// Stand-in for Prime31's Google In-App Billing plugin (namespace Prime31): GoogleIAB calls, GoogleIABManager static
// events, GooglePurchase and GoogleSkuInfo. No store is reached and nothing is ever paid: the answers arrive on a
// later frame, as the store's would; init answers billingNotSupportedEvent, every purchase answers
// purchaseFailedEvent, and purchaseSucceededEvent / purchaseCompleteAwaitingVerificationEvent are never raised.
// Only a test may make billing answer as supported (GoogleIAB.TestAnswerBillingSupported, internal to the Stubs
// assembly and visible to Game.Tests alone); purchases still fail.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; set; }
	}

	public class GoogleSkuInfo
	{
		public string productId { get; set; }
		public string title { get; set; }
		public string description { get; set; }
		public string price { get; set; }
		public string priceCurrencyCode { get; set; }
	}

	public static class GoogleIAB
	{
		const int BillingUnavailable = 3;	// the billing response code for "billing unavailable"

		// Every call the game made, e.g. "init(KEY)", "queryInventory(a,b)", "purchaseProduct(a)".
		public static readonly List<string> Calls = new List<string>();

		static bool billingSupported;
		static List<GoogleSkuInfo> testSkus = new List<GoogleSkuInfo>();

		// Test hook (nothing in the game calls it): when supported, init answers billingSupportedEvent and
		// queryInventory answers with the given SKUs that were asked for (and no owned purchases). Purchases still fail.
		internal static void TestAnswerBillingSupported(bool supported, params GoogleSkuInfo[] skus)
		{
			billingSupported = supported;
			testSkus = skus.ToList();
		}

		public static void init(string publicKey)
		{
			Record("init(" + publicKey + ")");
			if (billingSupported)
				GoogleIABManager.Answer(GoogleIABManager.RaiseBillingSupported);
			else
				GoogleIABManager.Answer(() => GoogleIABManager.RaiseBillingNotSupported("Billing service unavailable on device."));
		}

		public static void queryInventory(string[] skus)
		{
			Record("queryInventory(" + string.Join(",", skus) + ")");
			if (billingSupported)
			{
				var skuInfos = testSkus.Where(s => skus.Contains(s.productId)).ToList();
				GoogleIABManager.Answer(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), skuInfos));
			}
			else
				GoogleIABManager.Answer(() => GoogleIABManager.RaiseQueryInventoryFailed("Billing service unavailable on device."));
		}

		public static void purchaseProduct(string sku)
		{
			Record("purchaseProduct(" + sku + ")");
			GoogleIABManager.Answer(() => GoogleIABManager.RaisePurchaseFailed("Billing service unavailable on device.", BillingUnavailable));
		}

		// Nothing is ever owned, so there is nothing to consume.
		public static void consumeProduct(string sku)
		{
			Record("consumeProduct(" + sku + ")");
			GoogleIABManager.Answer(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
		}

		public static void consumeProducts(string[] skus)
		{
			Record("consumeProducts(" + string.Join(",", skus) + ")");
			foreach (var sku in skus)
				GoogleIABManager.Answer(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
		}

		static void Record(string call)
		{
			Calls.Add(call);
			Debug.Log("GoogleIAB." + call);
		}
	}

	// The plugin's receiving component: it raises the queued answers on the frame after the call.
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager instance;
		readonly List<Action> pending = new List<Action>();

		internal static void Answer(Action answer)
		{
			if (instance == null)
			{
				var go = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GoogleIABManager>();
			}
			instance.pending.Add(answer);
		}

		void Update()
		{
			var answers = pending.ToList();
			pending.Clear();
			foreach (var answer in answers)
				answer();
		}

		internal static void RaiseBillingSupported()
		{
			Debug.Log("GoogleIABManager billingSupportedEvent");
			billingSupportedEvent?.Invoke();
		}

		internal static void RaiseBillingNotSupported(string error)
		{
			Debug.Log("GoogleIABManager billingNotSupportedEvent: " + error);
			billingNotSupportedEvent?.Invoke(error);
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Debug.Log("GoogleIABManager queryInventorySucceededEvent: " + skus.Count + " skus");
			queryInventorySucceededEvent?.Invoke(purchases, skus);
		}

		internal static void RaiseQueryInventoryFailed(string error)
		{
			Debug.Log("GoogleIABManager queryInventoryFailedEvent: " + error);
			queryInventoryFailedEvent?.Invoke(error);
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			Debug.Log("GoogleIABManager purchaseFailedEvent: " + error + " (" + response + ")");
			purchaseFailedEvent?.Invoke(error, response);
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			Debug.Log("GoogleIABManager consumePurchaseFailedEvent: " + error);
			consumePurchaseFailedEvent?.Invoke(error);
		}
	}
}
