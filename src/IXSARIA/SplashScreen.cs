using Framework.UI;

namespace IXSARIA
{
	/// <summary>
	/// First screen after boot, on the Modal layer: it stays up for its duration, then the game
	/// goes on to the chapter selection and the splash closes.
	/// </summary>
	public class SplashScreen : TimedScreen
	{
		protected override void Leave()
		{
			UIManager.CloseView(this);
		}
	}
}
