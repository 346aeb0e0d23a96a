/// <summary>
/// The purchase in progress: the product, its price and the receipt the store sends back.
/// </summary>
public class CurrentPurchasedData
{
	public string _bundleID;
	public string nonFormatedPrice;
	public string _androidReceipt;
	public string _signature;
	public bool isConsumable;
}
