namespace Framework.UI
{
	/// <summary>
	/// How a UToggleButton shows its state.
	/// </summary>
	public enum EToggleType
	{
		IMAGE,
		POSITION,
		COLOR,
		ANIMATION
	}
}
