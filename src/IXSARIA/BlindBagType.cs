namespace IXSARIA
{
	/// <summary>
	/// The look of a blind bag; BlindBag picks the bag texture by it.
	/// </summary>
	public enum BlindBagType
	{
		DEFAULT
	}
}
