using System.Collections.Generic;
using Game.Tests.Run;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.SmallParts
{
	/// <summary>
	/// Parts of the run in the booted game: a coin missile's drops, the emblems' count of missions without one, and a power left by the pause screen's Quit.
	/// (They run after the screens' tests, whose generated missions follow the random stream that runs before them.)
	/// </summary>
	[Xunit.Collection(BootedGame.Name)]
	public class RunPartsTests : System.IDisposable
	{
		private readonly BootedGame game;

		public RunPartsTests(BootedGame game)
		{
			this.game = game;
		}

		public void Dispose()
		{
			RunDriver.EndRun(game);
		}

		/// <summary>
		/// A coin missile lays its mission's tokens at that mission's spacing and no more than its cap (the token of
		/// cell 0 is picked up at once, under the runner; that of cell 10 shows); past the cap it goes on dropping coins.
		/// </summary>
		[Fact]
		public void ACoinMissileLaysItsMissionsTokensUpToItsCap_ThenCoinsOnly()
		{
			RunDriver.StartRun(game, "Level/Missions/Collect");
			RunDriver.RunPastStart(game);
			CoinMissile missile = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Run/Items/CoinDropCapped")).GetComponent<CoinMissile>();

			// Each item is noted at the next cell the missile enters, before the runner behind it picks it up.
			HashSet<Collectable> seen = new HashSet<Collectable>();
			int cells = 0, tokens = 0, tokenAt = -1, lastCoinAt = -1;
			missile.OnChangeCell += () =>
			{
				cells++;
				foreach (Collectable item in UnityEngine.Object.FindObjectsOfType<Collectable>())
				{
					if (!seen.Add(item))
						continue;
					if (item.name == "MissionToken(Clone)")
					{
						tokens++;
						tokenAt = cells;
					}
					else if (item.name == "Token(Clone)")
						lastCoinAt = cells;
				}
			};
			Assert.True(game.FramesUntil(() => missile == null, 120), "the missile never ended");

			Assert.Equal(1, tokens);
			Assert.True(lastCoinAt > tokenAt + 10, "no coins past the cap");
		}

		/// <summary>An emblem picked up counts for its hero once, and the mission it was found in ends the run of missions without one.</summary>
		[Fact]
		public void AMissionEndedWithAnEmblemPickedUpStartsTheCountOfMissionsWithoutOneAgain()
		{
			GameManager gm = RunDriver.StartRun(game, "Run/Plain");
			RunDriver.RunPastStart(game);
			Hero batman = gm.Team[0];
			int before = UserManager.Instance.GetEmblemAmount(batman);
			RunDriver.PlaceAhead<CharacterEmblem>("Level/Items/EmblemBatman", 3);
			RunDriver.RunCells(game, 5);

			gm.MissionFailed();
			game.Frames(2);

			Assert.Equal(before + 1, UserManager.Instance.GetEmblemAmount(batman));
			Assert.False(gm.CanSpawnEmblem(1));
		}

		/// <summary>
		/// A flight left by the pause screen's Quit ends with the run: Superman fires no missile in the next run before his power is used.
		/// (The app going to the background opens the pause screen: a run started here has no countdown to turn the pause button on.)
		/// </summary>
		[Fact]
		public void AFlightLeftByThePausesQuitFiresNoMissileInTheNextRun()
		{
			Hero superman = Resources.Load<Hero>("Heroes/Superman");
			GameManager gm = RunDriver.StartRun(game, "Run/Plain");
			TakeHero(superman);
			RunDriver.RunPastStart(game);
			for (int i = 0; i < 10 && gm.CurrentPower < gm.MaxPower; i++)
			{
				RunDriver.PlaceAhead<PowerCell>("Run/Items/PowerCell", 2);
				RunDriver.PlayUntil(game, () => false, 8);
			}
			Screens.ScreenDriver.Tap("HeroPower");
			Assert.True(game.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<Missile>().Length > 0, 60), "no missile was fired");
			EngineLoop.ApplicationPause(true);
			Screens.ScreenDriver.WaitFor<PauseScreen>(game);
			Screens.ScreenDriver.Tap("PauseQuit");
			Screens.ScreenDriver.WaitFor<ChapterSelectionScreen>(game);

			RunDriver.StartRun(game, "Run/Plain");
			TakeHero(superman);
			game.Frames(60);

			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Missile>());
		}

		/// <summary>Takes a hero of the team with the HUD's side button that shows it.</summary>
		private static void TakeHero(Hero hero)
		{
			Screens.ScreenDriver.Tap(System.Array.Find(IngameHudScreen.Instance.GetComponentsInChildren<HeroButton>(), b => b.DisplayedHero == hero));
		}
	}
}
