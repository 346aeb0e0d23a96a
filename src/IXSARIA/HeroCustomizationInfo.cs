using System.Collections.Generic;
using Framework.UI;
using GridBasedRunner;

namespace IXSARIA
{
	/// <summary>
	/// The heroes the customization screen lists, e.g. the current team.
	/// </summary>
	public class HeroCustomizationInfo : IViewInfo
	{
		public List<Hero> heroesData;

		public HeroCustomizationInfo(List<Hero> heroesData)
		{
			this.heroesData = heroesData;
		}
	}
}
