namespace Framework.ViewPort2D
{
	/// <summary>
	/// A shape whose points can be selected in the 2D viewport.
	/// </summary>
	public interface View2dSelectable
	{
	}
}
