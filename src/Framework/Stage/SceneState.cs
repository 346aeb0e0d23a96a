namespace Framework.Stage
{
	/// <summary>
	/// Playback state of a Stage. A stage starts stopped.
	/// </summary>
	public enum SceneState
	{
		Stop,
		Play,
		Pause,
		Resolved
	}
}
