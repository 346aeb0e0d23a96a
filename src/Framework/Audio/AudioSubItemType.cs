namespace Framework.Audio
{
	/// <summary>
	/// What an AudioSubItem plays: its own clip, or another AudioItem.
	/// </summary>
	public enum AudioSubItemType
	{
		Clip,
		Item
	}
}
