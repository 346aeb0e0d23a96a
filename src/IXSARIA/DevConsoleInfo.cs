/*
 * View info carrying the IConfig that the developer console edits.
 */
using Framework.UI;

namespace IXSARIA
{
	public class DevConsoleInfo : IViewInfo
	{
		public IConfig config;

		public DevConsoleInfo() {
		}

		public DevConsoleInfo(IConfig config) {
			this.config = config;
		}
	}

}
