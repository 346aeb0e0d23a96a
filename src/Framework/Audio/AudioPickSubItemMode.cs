namespace Framework.Audio
{
	/// <summary>
	/// How an AudioItem picks the sub items it plays.
	/// </summary>
	public enum AudioPickSubItemMode
	{
		Disabled,
		Random,
		RandomNotSameTwice,
		Sequence,
		SequenceWithRandomStart,
		AllSimultaneously,
		TwoSimultaneously
	}
}
