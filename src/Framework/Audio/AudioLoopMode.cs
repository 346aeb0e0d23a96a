namespace Framework.Audio
{
	/// <summary>
	/// Whether an AudioItem loops its sub item, or chains its sub items without a gap.
	/// </summary>
	public enum AudioLoopMode
	{
		DoNotLoop,
		LoopSubItem,
		LoopSequenceGapless
	}
}
