namespace Framework.UI
{
	/// <summary>
	/// The data a view is shown with, handed to IView.Init and to the OnShowedView and
	/// OnClosedView listeners.
	/// </summary>
	public interface IViewInfo
	{
	}
}
