namespace IXSARIA
{
	/// <summary>
	/// Saved progression state for one mission, matched by ID.
	/// </summary>
	public class MissionProgressionData
	{
		public string ID;
		public int Attemps;
		public bool IsCompleted;
		public bool IsLocked;
	}
}
