using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Framework;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
	/// <summary>
	/// The progress managers of the game's boot, in the shared booted game, on the progress that play made: the
	/// tutorial's and that of the tests before. What the game holds is compared with the save file on disk.
	/// </summary>
	[Xunit.Collection(BootedGame.Name)]
	public class ProgressTests
	{
		public ProgressTests(BootedGame game)
		{
			Screens.ScreenDriver.Reset(game);
		}

		private static UserManager User { get { return Manager<UserManager>.Instance; } }
		private static RewardManager Rewards { get { return Manager<RewardManager>.Instance; } }

		private static JsonElement Saved()
		{
			using (JsonDocument save = JsonDocument.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "mainsave.bytes"))))
			{
				return save.RootElement.Clone();
			}
		}

		/// <summary>J2, J33: XP and level, team, emblems, league fury, age gate and boosters that play left are in the save file.</summary>
		[Fact]
		public void TheProgressPlayLeftIsSaved()
		{
			JsonElement saved = Saved();
			Assert.Equal(User.Xp, saved.GetProperty("userXp").GetInt32());
			Assert.Equal(User.CurrentLevel, saved.GetProperty("userLevel").GetInt32());
			Assert.True(User.CurrentLevel > 1, "play left no level-up");
			Assert.Equal(GameManager.Instance.Team.Select(h => h.Id.ToString()), saved.GetProperty("userTeam").EnumerateArray().Select(id => id.GetString()));
			Assert.NotEmpty(saved.GetProperty("userEmblems").EnumerateObject());
			foreach (JsonProperty emblems in saved.GetProperty("userEmblems").EnumerateObject())
				Assert.Equal(User.GetEmblemAmount(Manager<DataManager>.Instance.GetHeroByName(emblems.Name)), emblems.Value.GetInt32());
			Assert.Equal(User.LeagueFuryCharge, saved.GetProperty("leagueFuryCharge").GetInt32());
			Assert.True(saved.GetProperty("AgeGatePassed").GetBoolean());
			foreach (BoostersType booster in new[] { BoostersType.SHIELD, BoostersType.REVIVES, BoostersType.DOUBLE_JUMP })
				Assert.Equal(BoosterInventoryManager.Instance.GetTotalBoosterType(booster), saved.GetProperty("booster_" + booster).GetInt32());
		}

		/// <summary>
		/// J32: the bags that level-ups redeemed are saved and never drawn again from their group; a bag drawn for a
		/// challenge (or the store) redeems nothing.
		/// </summary>
		[Fact]
		public void BlindBagsAreDrawnAmongThoseNotRedeemed_AndChallengeBagsRedeemNothing()
		{
			List<int> redeemed = Saved().GetProperty("LevelUpsRedeemed").EnumerateArray().Select(i => i.GetInt32()).ToList();
			Assert.NotEmpty(redeemed);
			Assert.Equal(redeemed.Count, redeemed.Distinct().Count());
			foreach (int index in redeemed)
			{
				BlindBagReward bag = Rewards.blindBagsList[index];
				for (int i = 0; i < 30; i++)
				{
					BlindBagReward drawn = Rewards.GetBlindBagFromGroup(bag.group, false);
					Assert.Equal(bag.group, drawn.group);
					Assert.NotSame(bag, drawn);
				}
			}
			for (int i = 0; i < 20; i++)
				Assert.NotNull(Rewards.GetBlindBagForChallenge());
			Assert.Equal(redeemed, Framework.Core.Preference.ActiveProfile.GetValue<List<int>>("LevelUpsRedeemed"));
		}

		/// <summary>J34: once the navigation tutorial was shown, two challenges are active: the first ones in list order not completed; they are saved.</summary>
		[Fact]
		public void TwoChallengesAreActive_TheFirstInListOrderNotCompleted_AndSaved()
		{
			ChallengeManager challenges = Manager<ChallengeManager>.Instance;
			Assert.True(FtueManager.Instance.IsNavTutoShowed);
			Chalenge[] first = challenges.Challenges.Where(c => !c.IsComplete && !c.SkipChallenge).Take(2).ToArray();
			Assert.Equal(2, first.Length);
			Assert.Equal(first.Select(c => c.name).OrderBy(n => n), challenges.CurrentActiveChallenges.Select(c => c.name).OrderBy(n => n));
			Assert.Equal(challenges.CurrentActiveChallenges.Select(c => c.guid.ToString()),
				Saved().GetProperty("ActiveChallenges").EnumerateArray().Select(c => c.GetProperty("guid").GetString()));
		}
	}
}
