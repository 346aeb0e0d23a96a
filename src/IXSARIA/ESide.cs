namespace IXSARIA
{
	/// <summary>
	/// The side of a HUD hero button.
	/// </summary>
	public enum ESide
	{
		NONE,
		LEFT,
		RIGHT
	}
}
