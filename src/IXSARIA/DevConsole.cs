/*
 * A developer view that reads the IConfig from its DevConsoleInfo and hands it to the console
 * prefab, whose start callback boots the game through GameManager.
 */
using UnityEngine;
using Framework;
using Framework.UI;

namespace IXSARIA
{
	public class DevConsole : View
	{
		[SerializeField]
		private DevConsolePrefab console;

		private IConfig config;

		
		/// <summary>
		/// Init the specified viewInfo.
		/// </summary>
		/// <param name="viewInfo">View info.</param>
		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);

			config = (viewInfo as DevConsoleInfo).config;

			UIDebug();
		}

		private void UIDebug()
		{
			console.Initialize(config, () => {
				GameManager.Instance.BootGame();
			});
		}
	}
}
