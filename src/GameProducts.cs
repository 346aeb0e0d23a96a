/// <summary>
/// One product of the store catalogue, as the billing service describes it.
/// </summary>
public class GameProducts
{
	public string _productID;
	public string _title;
	public string _bundleID;
	public string _description;
	public string _price;
	public string nonFormatedPrice;
	public string _currencyCode;
	public bool isConsumable;
}
