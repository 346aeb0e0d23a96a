namespace Framework.UI
{
	/// <summary>
	/// The layers views are shown on. UIManager creates one child of its canvas per value in this
	/// order, so each later layer draws above the earlier ones.
	/// </summary>
	public enum ViewLayers
	{
		Back,
		Main,
		Prompt,
		Modal
	}
}
