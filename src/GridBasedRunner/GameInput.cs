namespace GridBasedRunner
{
	/// <summary>
	/// The moves a controller queues for the runner.
	/// </summary>
	public enum GameInput
	{
		Up,
		Down,
		Left,
		Right,
		Tap
	}
}
