using System.Collections.Generic;
using Prime31;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests.Store
{
	/// <summary>
	/// The store manager against the billing stand-in, which never takes a payment.
	/// </summary>
	public class StoreTests : EngineTest
	{
		private static StoreManager AddStore()
		{
			StoreManager store = new GameObject("store").AddComponent<StoreManager>();
			store.androidStoreId = new[] { "revives_pack", "blind_bag_pack" };
			Frames(3);
			return store;
		}

		public override void Dispose()
		{
			GoogleIAB.TestAnswerBillingSupported(false);
			StoreManager.OnTransactionComplete = null;
			StoreManager.OnTransactionFailed = null;
			base.Dispose();
		}

		/// <summary>J36: the catalogue comes from the store and fills a store tile; a purchase is refused as unpaid and completes nothing.</summary>
		[Fact]
		public void PurchaseIsRefusedAsUnpaidAndCompletesNothing()
		{
			GoogleIAB.TestAnswerBillingSupported(true, new GoogleSkuInfo { productId = "revives_pack", title = "Revives (Game)", description = "3 revives", price = "0,99 €", priceCurrencyCode = "EUR" });
			StoreManager store = AddStore();
			Assert.Contains("queryInventory(revives_pack,blind_bag_pack)", GoogleIAB.Calls);
			Assert.Equal("0,99 €", store.GetPriceForID("revives_pack"));

			StoreItem item = Resources.Load<StoreItem>("Store/Revives");
			item.product = store.GetProductForBundle(item.bundleId);
			GameObject tile = Object.Instantiate(Resources.Load<GameObject>("Store/StoreTile"));
			tile.GetComponent<VisualStoreItem>().Init(item);
			Assert.Equal("Revives", tile.transform.Find("Title").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal("0,99 €", tile.transform.Find("Price").GetComponent<TextMeshProUGUI>().text);

			string failure = null;
			bool completed = false;
			StoreManager.OnTransactionFailed = error => failure = error;
			StoreManager.OnTransactionComplete = () => completed = true;
			store.PurchaseProduct(item.bundleId, 1);
			Assert.True(store.Processing);
			Frames(2);

			Assert.Contains("purchaseProduct(revives_pack)", GoogleIAB.Calls);
			Assert.NotNull(failure);
			Assert.False(completed);
			Assert.False(store.Processing);
		}

		/// <summary>Without billing on the device there is no catalogue: nothing is sent to the store and prices read as the default.</summary>
		[Fact]
		public void WithoutBillingNothingCanBeBought()
		{
			int calls = GoogleIAB.Calls.Count;
			StoreManager store = AddStore();
			store.PurchaseProduct("revives_pack", 1);
			Frames(2);

			Assert.Equal(new List<string> { "init(YOUR_GOOGLE_PLAY_LICENSE_KEY)" }, GoogleIAB.Calls.GetRange(calls, GoogleIAB.Calls.Count - calls));
			Assert.Empty(store.GetAllProducts());
			Assert.Equal("0,00$", store.GetPriceForID("revives_pack"));
			Assert.False(store.Processing);
		}
	}
}
