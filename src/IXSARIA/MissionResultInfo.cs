using Framework.UI;
using GridBasedRunner;

namespace IXSARIA
{
	/// <summary>
	/// Hands the finished (or paused) mission to the result and pause screens.
	/// </summary>
	public class MissionResultInfo : IViewInfo
	{
		private Mission mission;

		public MissionResultInfo(Mission mission)
		{
			this.mission = mission;
		}

		public Mission Mission
		{
			get { return mission; }
		}
	}
}
