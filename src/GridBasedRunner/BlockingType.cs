namespace GridBasedRunner
{
	/// <summary>
	/// How an obstacle stops the runner; it picks the death animation.
	/// </summary>
	public enum BlockingType
	{
		Leg,
		Slam,
		Trip
	}
}
