namespace IXSARIA
{
	/// <summary>
	/// The villain of a chapter; NONE is the generic skin of the track items.
	/// </summary>
	public enum EVillain
	{
		NONE = 0,
		JOKER,
		LEX_LUTHOR,
		DARKSEID
	}
}
