using Framework.UI;

namespace IXSARIA
{
	/// <summary>
	/// Tells the mission over screen whether the mission is complete.
	/// </summary>
	public class MissionOverInfo : IViewInfo
	{
		private bool isComplete;

		public MissionOverInfo(bool isComplete)
		{
			this.isComplete = isComplete;
		}

		public bool IsComplete
		{
			get { return isComplete; }
		}
	}
}
