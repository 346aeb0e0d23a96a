/*
 * Checks the menu screens against the progress that earlier play left in UserManager and
 * GameManager, so expected values are computed from that state. Each test resets the screens in
 * the constructor, opens a screen with Show, and drives it with Tap and WaitFor. Text reads a
 * TextMeshPro label by child path. Tests that change the team put it back in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Screens
{
	[Collection(BootedGame.Name)]
	public class MenuTests
	{
		private readonly BootedGame game;

		public MenuTests(BootedGame game)
		{
			this.game = game;
			Reset(game);
		}

		/// <summary>The splash leads to the chapters, with the level that play reached; the age gate seen on boot does not come again.</summary>
		[Fact]
		public void Splash_LeadsToTheChapters_WithoutTheAgeGateSeenOnBoot()
		{
			Show<SplashScreen>(game, ViewLayers.Modal);
			ChapterSelectionScreen chapters = WaitFor<ChapterSelectionScreen>(game);
			Assert.NotNull(UIManager.GetInstance<MainScreen>());
			Assert.Null(UIManager.GetInstance<SplashScreen>());
			Assert.Null(UIManager.GetInstance<AgeGateScreen>());
			Assert.Equal(UserManager.Instance.CurrentLevel.ToString(), Text(chapters, "Level/LevelText"));
		}

		/// <summary>The bar shows the XP within the level that play reached, and how much more the next level needs (nothing at the last).</summary>
		[Fact]
		public void ChapterSelection_FillsTheXpBarWithinTheLevel()
		{
			UserManager user = UserManager.Instance;
			// XpLevels[CurrentLevel - 1] holds the current level's floor and
			// XpLevels[CurrentLevel] the next one's. Floor 100, next 300 and xp 150 give a fill of
			// 50/200 = 0.25 and "Collect 150 more". At the last level the fill is 1 and the label
			// is empty.
			int from = user.XpLevels[user.CurrentLevel - 1].XpRequired;
			int to = user.MaxedUp ? from : user.XpLevels[user.CurrentLevel].XpRequired;

			ChapterSelectionScreen chapters = Show<ChapterSelectionScreen>(game, ViewLayers.Main);
			game.Frames(2);

			Assert.Equal(user.MaxedUp ? 1f : (user.Xp - from) / (float)(to - from), chapters.transform.Find("Level/LevelBarFill").GetComponent<Image>().fillAmount, 3);
			Assert.Equal(user.MaxedUp ? string.Empty : "Collect " + (to - user.Xp) + " more", Text(chapters, "Level/CollectMore"));
		}

		[Fact]
		public void MissionSelection_DotsMoveTheCarousel_AndPlayOpensTheTeam()
		{
			int current = UserManager.Instance.GeneratedMission;
			Chapter chapter = UserManager.Instance.GetChapterAtIndex(UserManager.Instance.GeneratedChapter);
			MissionSelectionScreen missions = Show<MissionSelectionScreen>(game, ViewLayers.Main, new MissionSelectionInfo(chapter));
			SingleMoveCarousel carousel = missions.GetComponentInChildren<SingleMoveCarousel>();
			Transform dots = missions.transform.Find("Dots");
			Assert.Equal(chapter.Missions.Count, dots.childCount);
			// VillainType counts from 1, so 1 is subtracted to index the expected names.
			Assert.Equal(new[] { "Joker", "Lex Luthor", "Darkseid" }[(int)chapter.VillainType - 1], Text(missions, "VillainName"));

			// With 3 missions and current 2, other is 0, so the tapped dot always differs from the
			// current one.
			int other = (current + 1) % dots.childCount;
			Tap(dots.GetChild(other));
			Assert.Equal(other, carousel.CurrentIndex);
			Assert.True(dots.GetChild(other).Find("Selected").gameObject.activeSelf);
			Assert.False(dots.GetChild(current).Find("Selected").gameObject.activeSelf);

			// The card of the current mission is used although the carousel moved to other; its
			// Play button still selects Missions[current], titled one-based.
			MissionCard card = carousel.GetComponent<MissionCard>(current);
			Assert.Equal("Mission " + (current + 1), card.title.text);
			Tap(card.playButton);
			WaitFor<TeamSelectionScreen>(game);
			Assert.Same(chapter.Missions[current], GameManager.Instance.CurrentMission);
		}

		/// <summary>A booster toggles on and off and shows its stock; one with none in stock toggles too, as the tutorial's booster steps do.</summary>
		[Fact]
		public void TeamSelection_BoostersToggleOnAndOff_WhateverTheStock()
		{
			PickFirstMission();
			int fury = BoosterInventoryManager.Instance.GetTotalBoosterType(BoostersType.LEAGUE_FURY);
			TeamSelectionScreen team = Show<TeamSelectionScreen>(game, ViewLayers.Main);
			game.Frames(2);

			// Each booster is toggled on and off. The fury label shows the inventory count even
			// when that count is zero.
			Tap("DoubleJumpBooster");
			Assert.True(GameManager.Instance.HaveDoubleJump());
			Tap("DoubleJumpBooster");
			Assert.False(GameManager.Instance.HaveDoubleJump());
			Assert.Equal(fury.ToString(), team.transform.Find("Boosters/FuryBooster/FuryBoosterCount").GetComponent<TextMeshProUGUI>().text);
			Tap("FuryBooster");
			Assert.True(GameManager.Instance.HaveLeagueFury());
			Tap("FuryBooster");
			Assert.False(GameManager.Instance.HaveLeagueFury());
		}

		[Fact]
		public void TeamSelection_ChooseTeamSetsTheTeamFromThePicker()
		{
			PickFirstMission();
			Hero[] team = GameManager.Instance.Team;
			bool changed = false;
			global::Framework.GenericEventHandler onChanged = () => changed = true;
			HeroSelectionScreen.OnTeamChanged += onChanged;
			try
			{
				Show<TeamSelectionScreen>(game, ViewLayers.Main);
				Tap("ChooseTeamButton");
				HeroSelectionScreen picker = WaitFor<HeroSelectionScreen>(game);
				Transform heroes = picker.transform.Find("Heroes");
				// spare is the last hero in the picker who is neither in the team nor locked; Last
				// throws if there is no such hero.
				HeroItem spare = heroes.Cast<Transform>().Select(t => t.GetComponent<HeroItem>()).Last(h => System.Array.IndexOf(team, h.Hero) < 0 && !h.Hero.IsLocked);

				// The picker's children follow PlayableHeroes order, so this taps team[2]'s item,
				// which leaves ConfirmTeam disabled until spare is tapped.
				Tap(heroes.GetChild(System.Array.IndexOf(DataManager.Instance.PlayableHeroes.ToArray(), team[2])));
				Assert.False(picker.transform.Find("ConfirmTeam").GetComponent<UButton>().interactable);
				Tap(spare);
				Tap("ConfirmTeam");
				Assert.Same(spare.Hero, GameManager.Instance.Team[2]);
				Assert.True(game.FramesUntil(() => UIManager.GetInstance<HeroSelectionScreen>() == null));
				Assert.True(changed);
			}
			finally
			{
				HeroSelectionScreen.OnTeamChanged -= onChanged;
				GameManager.Instance.Team = team;
			}
		}

		private static string Text(Component root, string path)
		{
			return root.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
		}
	}
}
