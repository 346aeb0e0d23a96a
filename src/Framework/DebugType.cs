namespace Framework
{
	/// <summary>
	/// How a debug message is logged.
	/// </summary>
	public enum DebugType
	{
		Log,
		Warning,
		Error
	}
}
