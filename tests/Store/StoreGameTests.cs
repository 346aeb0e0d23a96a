using System.Linq;
using com.adjust.sdk;
using Framework;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Store
{
	/// <summary>
	/// Store items and analytics in the shared booted game.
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

		/// <summary>J36: StoreItem.Award grants the game's store items: the revives item adds its revives and says so; the blind bag pack queues its bags from its group, which open and are given.</summary>
		[Fact]
		public void StoreItemsGrantTheirContent()
		{
			BoosterInventoryManager boosters = Manager<BoosterInventoryManager>.Instance;
			int revives = boosters.GetTotalBoosterType(BoostersType.REVIVES);
			Resources.Load<StoreItem>("Store/Revives").Award();
			Assert.Equal(revives + 3, boosters.GetTotalBoosterType(BoostersType.REVIVES));
			Screens.ScreenDriver.WaitFor<GenericAlertScreen>(game);
			Screens.ScreenDriver.Tap("AlertConfirm");

			int pending = Screens.ScreenDriver.Pending("PendingBlindBags");
			Resources.Load<StoreItem>("Store/BlindBagPack").Award();
			Assert.Equal(pending + 2, Screens.ScreenDriver.Pending("PendingBlindBags"));
			Assert.True(Screens.ScreenDriver.OpenBlindBags(game) > 0, "the bags' tokens were not given");
			Assert.Equal(pending, Screens.ScreenDriver.Pending("PendingBlindBags"));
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
