using System;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Run
{
	/// <summary>
	/// Boss missions (J28): the fight at the end of the distance, played by tapping its targets as
	/// the player does, and the boss card of the mission screen.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class BossTests : IDisposable
	{
		private const string Target = "QTETarget(Clone)";
		private readonly BootedGame game;

		public BossTests(BootedGame game)
		{
			this.game = game;
			Reset(game);
		}

		public void Dispose()
		{
			RunDriver.EndRun(game);
		}

		/// <summary>
		/// The boss runs ahead; at the end of the distance the fight starts, and its targets come one
		/// at a time: tapping the good ones hits the boss down and clears the mission through the
		/// fight's cleared state, missing them lets it flee.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheBossFightIsWonByTappingTheTargetsAndLostByMissingThem(bool tap)
		{
			GameManager gm = RunDriver.StartRun(game, "Level/Missions/Boss");
			int cleared = 0;
			global::Framework.GenericEventHandler count = () => cleared++;
			gm.CurrentMission.OnMissionComplete += count;
			IngameHudScreen hud = IngameHudScreen.Instance;
			Boss boss = gm.CurrentMission.BossIstance;
			Assert.Same(boss, Boss.CurrentBoss);
			Assert.True(boss.speed.Target > 0);
			// The player keeps the hero alive over the mission's distance.
			Assert.True(RunDriver.PlayUntil(game, () => boss.BossFightStarted, 1500), "the fight never started");
			Assert.False(Runner.Instance.IsRunning);

			int taps = 0;
			Assert.True(game.FramesUntil(() =>
			{
				Assert.True(UnityEngine.Object.FindObjectsOfType<QuickTimeEventButton>().Length <= 1, "a closed target stayed on screen");
				GameObject target = GameObject.Find(Target);
				// A player taps the targets shown good, and leaves the bad ones.
				if (tap && target != null && Shows(target, "Good") && !Shows(target, "Bad") && EngineLoop.Click(Target))
					taps++;
				return !BossFight.isFighting;
			}, 900), "the fight never ended");
			game.Frames(2);
			gm.CurrentMission.OnMissionComplete -= count;

			Assert.Equal(tap ? 1 : 0, cleared);
			Assert.Equal(tap ? 3 : 0, taps);
			Assert.Equal(tap, boss.Life <= 0);
			Assert.Null(GameObject.Find(Target));
			if (tap)
			{
				// The fight's animator (Prefab/BossFightController) is in its cleared state, whose
				// ClearedMissionState hid the boss bar, cleared the mission and turned the HUD off.
				Assert.True(BossFight.Instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Cleared"));
				Assert.False(hud.BossProgressBar.gameObject.activeSelf);
				Assert.False(hud.Top.activeSelf || hud.Bottom.activeSelf || hud.Left.activeSelf || hud.Right.activeSelf);
				Assert.True(UIManager.GetInstance<MissionOverScreen>().transform.Find("Complete").gameObject.activeSelf);
			}
			else
			{
				Assert.NotNull(UIManager.GetInstance<NewspaperScreen>());
			}
		}

		private static bool Shows(GameObject target, string image)
		{
			return target.transform.Find("Visual/" + image).gameObject.activeSelf;
		}

		/// <summary>
		/// The boss card of the chapter made after the tutorial's, as play left its progress (the tutorial leaves its
		/// mission 1 to play): it shows its lock and no Play until the mission before the boss is done.
		/// </summary>
		[Fact]
		public void ALockedBossCardOffersNoPlayUntilTheMissionBeforeIsDone()
		{
			UserManager user = UserManager.Instance;
			Chapter chapter = user.GetChapterAtIndex(user.GeneratedChapter);
			int boss = chapter.Missions.FindIndex(m => m.Mission_Type == Mission.MissionType.Boss);
			bool locked = user.GeneratedMission < boss;

			MissionSelectionScreen missions = Show<MissionSelectionScreen>(game, ViewLayers.Main, new MissionSelectionInfo(chapter));
			BossMissionCard card = missions.GetComponentInChildren<BossMissionCard>();
			Assert.True(boss > 0);
			Assert.Equal(locked, card.lockedButton.activeSelf);
			Assert.Equal(!locked, card.playButton.gameObject.activeInHierarchy);
		}
	}
}
