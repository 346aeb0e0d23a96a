/*
 * Runs Android in-app purchases through the Prime31 GoogleIAB plugin. Start subscribes to the
 * plugin's billing events and initializes billing. Billing support triggers an inventory query,
 * whose results fill the product list and consume any owned purchases. PurchaseProduct records the
 * pending purchase in currentPurchasedData and sets isProcessing, which the verification, failure,
 * consumption and timeout paths later clear. Callers learn outcomes through the static actions;
 * each outcome clears them, so callers must subscribe again for every transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using Prime31;

public class StoreManager : Manager<StoreManager>
{
	#region Events
	[HideInInspector]
	public static Action OnTransactionComplete;
	
	[HideInInspector]
	public static Action<string, string> OnTransactionCompleteForValidation;
	
	[HideInInspector]
	public static Action<string> OnTransactionFailed;
	#endregion

	#region Var
	private List<GooglePurchase> androidProducts = new List<GooglePurchase>();
	
	public string[] appStoreId;
	public string[] androidStoreId;
	
	public Color notEnoughCurrencyColor;
	
	public Color canBuyProductColor;
	
	public Color ownedProductColor;
	
	public bool autoConfirmTransaction;
	
	private string waitingForServerResponse;
	
	private List<GameProducts> products = new List<GameProducts>();
	private List<GameProducts> purchasedProducts = new List<GameProducts>();
	private CurrentPurchasedData currentPurchasedData;
	#endregion

	public CurrentPurchasedData CurrentPurchasedData
	{
		get
		{
			return this.currentPurchasedData;
		}
	}

	public void RestoreTransactionFromBackEnd()
	{
		Debug.Log("RestoreTransactionFromBackEnd");
		StartCoroutine(RestoreTransactionFromBackendRoutine());
	}
	
	/// <summary>
	/// For each owned Android purchase, makes it the current consumable purchase and waits frame by
	/// frame until hasBeenTrackByBackend becomes true. Resetting the flag for each item forces one
	/// wait per purchase, and with no purchases the routine ends at once.
	/// </summary>
	IEnumerator RestoreTransactionFromBackendRoutine()
	{
		hasBeenTrackByBackend = true;
		Debug.Log("RestoreTransactionFromBackendRoutine : " + androidProducts.Count);
		for (int i = 0; i < androidProducts.Count; i++)
		{
			hasBeenTrackByBackend = false;
			
			currentPurchasedData = new CurrentPurchasedData();
			currentPurchasedData.isConsumable = true;
			currentPurchasedData._bundleID = androidProducts[i].productId;
			Debug.Log("currentPurchasedData._bundleID : " + currentPurchasedData._bundleID);
			
			while (!hasBeenTrackByBackend)
				yield return null;
		}
	}

	private void PromptClosed(bool _success)
	{
		this.Processing = false;
	}

	/// <summary>
	/// Consumes the pending product on Google Play when there is one, then clears the busy flag and
	/// the pending record.
	/// </summary>
	public void ReleaseCurrent()
	{
		if (currentPurchasedData != null)
		{
			GoogleIAB.consumeProduct(currentPurchasedData._bundleID);
		}
		
		Processing = false;
		currentPurchasedData = null;
	}

	public void Init()
	{
		string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init(key);
	}
	
	public bool CanMakePayment()
	{
		return true;
	}

	public void RequestProduct()
	{
		if (CanMakePayment())
		{
			for (int i = 0; i < androidStoreId.Length; i++)
			{
			}
			GoogleIAB.queryInventory(androidStoreId);
		}
	}
	
	private bool canMakePaiement = false;

	public void ReleaseCurrentTransaction()
	{
	}

	public void SetConsumable(string _bundleID, bool _isConsumable)
	{
		for (int i = 0; i < this.products.Count; i++)
		{
			if (this.products[i]._bundleID == _bundleID)
			{
				this.products[i].isConsumable = _isConsumable;
				break;
			}
		}
	}

	public string GetPriceForID(string _bundleID)
	{
		// Returned when no product matches; the loop has no break, so when several products match,
		// the last one's price wins.
		string result = "0,00$";
		if (this.CanMakePayment())
		{
			for (int i = 0; i < this.products.Count; i++)
			{
				if (this.products[i]._bundleID == _bundleID)
				{
					result = this.products[i]._price;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Matches _productID; inventory sets it to the same value as _bundleID, so for queried
	/// products this agrees with the bundle lookups.
	/// </summary>
	public GameProducts GetProductForID(string productId)
	{
		GameProducts result = null;
		for (int i = 0; i < this.products.Count; i++)
		{
			if (this.products[i]._productID == productId)
			{
				result = this.products[i];
				break;
			}
		}
		return result;
	}

	public GameProducts GetProductForBundle(string bundleId)
	{
		GameProducts result = null;
		result = this.products.Find((GameProducts p) => p._bundleID == bundleId);
		return result;
	}

	public GameProducts GetProductForBundleId(string bundleId)
	{
		GameProducts result = null;
		result = this.products.Find((GameProducts p) => p._bundleID == bundleId);
		return result;
	}

	public List<GameProducts> GetAllProducts()
	{
		return this.products;
	}

	/// <summary>
	/// Ignored while a purchase is processing. The purchase starts only if the bundle is in the
	/// product list, and a two-second timer then clears isProcessing unless the verification
	/// handler stops it first.
	/// </summary>
	public void PurchaseProduct(string _bundleID, int _qte)
	{
		Debug.Log("Purchase PRODUCT : " + _bundleID);
		Debug.Log("PURCHASE CHECK : " + CanMakePayment() + " et " + Processing);
		if (CanMakePayment() && !isProcessing)
		{
			currentPurchasedData = new CurrentPurchasedData();
			currentPurchasedData._bundleID = _bundleID;
			for (int i = 0; i < this.products.Count; i++)
			{
				if (this.products[i]._bundleID == _bundleID)
				{
					currentPurchasedData.isConsumable = products[i].isConsumable;
					currentPurchasedData.nonFormatedPrice = this.products[i].nonFormatedPrice;
					
					GoogleIAB.purchaseProduct(_bundleID);
					isProcessing = true;
					
					// Restarts the timer so an earlier purchase's timeout cannot clear the flag
					// early.
					if (timeOutAndroid != null)
						StopCoroutine(timeOutAndroid);
					
					timeOutAndroid = null;
					timeOutAndroid = StartCoroutine(TimeOutForAndroid());
				}
			}
		}
	}

	Coroutine timeOutAndroid;
	IEnumerator TimeOutForAndroid()
	{
		yield return new WaitForSeconds(2);
		isProcessing = false;
	}

	private bool isProcessing;

	public bool Processing
	{
		get
		{
			return this.isProcessing;
		}
		set
		{
			if (this.isProcessing != value)
			{
				this.isProcessing = value;
			}
		}
	}

	private bool hasBeenTrackByBackend;

	/// <summary>
	/// Handlers are attached before Init starts billing, so events raised by initialization reach
	/// them.
	/// </summary>
	private void Start()
	{
		// Android
		GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += OnPurchaseCompleteAwaitingVerificationEvent;
		
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailedEvent;
		
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;

		this.Init();
	}
	
	public void OnBillingSupportedEvent()
	{
		canMakePaiement = true;
		RequestProduct();
	}
	
	public void OnBillingNotSupportedEvent(string _error)
	{
		canMakePaiement = false;
	}
	
	/// <summary>
	/// Consumes every owned purchase in one call, which treats all products as consumable, and
	/// keeps the list for restoring. Each SKU is appended to products with its formatted price in
	/// both price fields.
	/// </summary>
	public void OnQueryInventorySucceededEvent(List<GooglePurchase> _products, List<GoogleSkuInfo> _skuInfo)
	{
		if (_products.Count > 0)
		{
			List<string> idsToConsum = new List<string>(_products.Count);
			for (int i = 0; i < _products.Count; i++)
			{
				idsToConsum.Add(_products[i].productId);
			}
			GoogleIAB.consumeProducts(idsToConsum.ToArray());
		}
		
		this.androidProducts = _products;
		
		Debug.Log("queryInventorySucceededEvent : " + _skuInfo.Count);

		for (int i = 0; i < _skuInfo.Count; i++)
		{
			GameProducts productModel = new GameProducts();
			productModel._productID = _skuInfo[i].productId;
			productModel._title = _skuInfo[i].title;
			productModel._bundleID = _skuInfo[i].productId;
			productModel._description = _skuInfo[i].description;
			productModel._price = _skuInfo[i].price;
			productModel.nonFormatedPrice = _skuInfo[i].price;
			productModel._currencyCode = _skuInfo[i].priceCurrencyCode;
			
			products.Add(productModel);
		}
	}
	
	/// <summary>
	/// An inventory failure reports through OnTransactionFailed and clears both transaction
	/// callbacks.
	/// </summary>
	public void OnQueryInventoryFailedEvent(string _error)
	{
		if (StoreManager.OnTransactionFailed != null)
		{
			StoreManager.OnTransactionFailed(_error);
		}
		
		OnTransactionComplete = null;
		OnTransactionFailed = null;
	}

	/// <summary>
	/// Stops the timeout so it cannot clear the busy flag during validation, and keeps Processing
	/// true. It stores the receipt and signature on the pending record that PurchaseProduct set,
	/// and calls the validation callback once before clearing it.
	/// </summary>
	public void OnPurchaseCompleteAwaitingVerificationEvent(string _purchaseData, string _signature)
	{
		if (timeOutAndroid != null)
			StopCoroutine(timeOutAndroid);
		timeOutAndroid = null;
		
		isProcessing = false;
		
		this.Processing = true;
		this.currentPurchasedData._androidReceipt = _purchaseData;
		this.currentPurchasedData._signature = _signature;
		GameProducts productForBundleId = this.GetProductForBundleId(this.currentPurchasedData._bundleID);
		if (StoreManager.OnTransactionCompleteForValidation != null)
		{
			StoreManager.OnTransactionCompleteForValidation(_purchaseData, _signature);
		}
		
		OnTransactionCompleteForValidation = null;
	}

	/// <summary>
	/// Success notifies OnTransactionComplete once, then clears both callbacks.
	/// </summary>
	public void OnPurchaseSucceededEvent(GooglePurchase _purchase)
	{
		if (StoreManager.OnTransactionComplete != null)
		{
			StoreManager.OnTransactionComplete();
		}
		
		OnTransactionComplete = null;
		OnTransactionFailed = null;
	}

	/// <summary>
	/// Reports the error once, clears the callbacks and ends processing so another purchase can
	/// start.
	/// </summary>
	public void OnPurchaseFailedEvent(string _error, int _id)
	{
		if (StoreManager.OnTransactionFailed != null)
		{
			StoreManager.OnTransactionFailed(_error);
		}
		
		OnTransactionComplete = null;
		OnTransactionFailed = null;
		Processing = false;
	}

	/// <summary>
	/// Either consumption result frees the store for a new purchase.
	/// </summary>
	public void OnConsumePurchaseSucceededEvent(GooglePurchase _purchase)
	{
		isProcessing = false;
	}
	
	public void OnConsumePurchaseFailedEvent(string _error)
	{
		isProcessing = false;
	}
}
