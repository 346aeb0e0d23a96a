namespace IXSARIA
{
	public delegate void ToggleEvent(IToggle toggle);

	/// <summary>
	/// A toggle an IXSARIAToggleGroup coordinates: it reports its clicks through OnToggled and the
	/// group sets its state back with ChangeState.
	/// </summary>
	public interface IToggle
	{
		bool IsOn { get; set; }

		int Id { get; set; }

		event ToggleEvent OnToggled;

		void ChangeState(bool on);

		void ListenToGroup(IXSARIAToggleGroup group);
	}
}
