using System.Linq;
using com.adjust.sdk;
using Framework;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Store
{
	/// <summary>
	/// Analytics in the shared booted game.
	/// </summary>
	[Xunit.Collection(BootedGame.Name)]
	public class StoreGameTests
	{
		private readonly BootedGame game;

		public StoreGameTests(BootedGame game)
		{
			this.game = game;
			Screens.ScreenDriver.Reset(game);
		}

		/// <summary>J37: the boot objects start Swrve and Adjust; the game's events and a tagged button reach the SDKs.</summary>
		[Fact]
		public void AnalyticsReachSwrveAndAdjust()
		{
			Assert.IsType<SwrveAndroid>(Swrve.Instance);
			Assert.True(SwrveComponent.Instance.Initialised);
			Assert.NotNull(SwrveComponent.Instance.SDK.GlobalCustomButtonListener);
			Assert.Contains(Adjust.StartedConfigs, c => c.AppToken == "YOUR_ANDROID_APP_TOKEN" && c.Environment == AdjustEnvironment.Production);
			Assert.Contains(SwrveComponent.Instance.SDK.NamedEvents, e => e.Name == "ftue.start");

			GameObject button = Object.Instantiate(Resources.Load<GameObject>("Store/SwrveButton"));
			game.Frames(1);
			Assert.True(EngineLoop.Click(button));
			Assert.Equal("share.click", SwrveComponent.Instance.SDK.NamedEvents.Last().Name);
			Object.Destroy(button);
		}
	}
}
