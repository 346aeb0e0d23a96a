namespace IXSARIA
{
	/// <summary>
	/// The kind of character a bio describes.
	/// </summary>
	public enum BioFilter
	{
		HERO,
		VILLAIN
	}
}
