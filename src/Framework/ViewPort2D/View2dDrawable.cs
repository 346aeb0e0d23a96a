namespace Framework.ViewPort2D
{
	/// <summary>
	/// A shape the 2D viewport draws.
	/// </summary>
	public interface View2dDrawable
	{
	}
}
