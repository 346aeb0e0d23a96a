#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

public class StoreProduct
{
	VisualStoreItem storeItem;

	public StoreProduct ()
	{
	}
}
