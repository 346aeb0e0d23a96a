/// <summary>
/// What a store item grants when awarded.
/// </summary>
public enum StoreItemCategory
{
	BOOSTERS,
	BLIND_BAG_PACKS
}
