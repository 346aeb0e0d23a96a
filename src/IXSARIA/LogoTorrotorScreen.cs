namespace IXSARIA
{
	/// <summary>
	/// The studio logo on the Main layer: it stays up for its duration, then the chapter selection
	/// replaces it.
	/// </summary>
	public class LogoTorrotorScreen : TimedScreen
	{
	}
}
