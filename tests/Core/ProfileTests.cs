using System;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
	public class ProfileTests : EngineTest
	{
		private static GameObject Boot()
		{
			GameObject boot = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Core/Profile"));
			Frames(2);
			return boot;
		}

		/// <summary>J2: what a manager saves is read back by the next start of the managers.</summary>
		[Fact]
		public void ProfileSavedByManagersIsReadBackAtTheNextStart()
		{
			int loads = 0;
			GenericEventHandler counted = () => loads++;
			Preference.OnProfileLoaded += counted;
			try
			{
				Boot();
				Assert.Equal(1, loads);
				Manager<BoosterInventoryManager>.Instance.AddBooster(BoostersType.SHIELD, 3);
				Preference.Save();

				EngineLoop.Reset();
				Boot();
				Assert.Equal(2, loads);
				Assert.Equal(3, Manager<BoosterInventoryManager>.Instance.GetTotalBoosterType(BoostersType.SHIELD));
			}
			finally
			{
				Preference.OnProfileLoaded -= counted;
			}
		}

		/// <summary>Every kind of value the game keeps in the profile survives the file.</summary>
		[Fact]
		public void ProfileValuesRoundTripThroughTheSaveFile()
		{
			Guid guid = Guid.NewGuid();
			DateTime start = new DateTime(2017, 3, 2, 10, 30, 0);
			BoosterInventoryManager.BoostersDictionary boosters = new BoosterInventoryManager.BoostersDictionary();
			boosters.Add(BoostersType.REVIVES, 4);

			Preference.Load();
			Profile profile = Preference.ActiveProfile;
			profile.SetValue("int", 7);
			profile.SetValue("bool", true);
			profile.SetValue("string", "fr");
			profile.SetValue("ints", new List<int> { 1, 2 });
			profile.SetValue("guids", new List<SerializableGuid> { guid });
			profile.SetValue("chapters", new List<ChapterProgressionData> { new ChapterProgressionData { ID = "c1", IsComplete = true,
				missions = new List<MissionProgressionData> { new MissionProgressionData { ID = "m1", Attemps = 2 } } } });
			profile.SetValue("challenges", new List<SavedChallenge> { new SavedChallenge { guid = guid, progress = 5 } });
			profile.SetValue("tryout", new UnlockablePP { Id = guid, startTime = start });
			profile.SetValue("boosters", boosters);
			Preference.Save();

			Preference.Load();
			profile = Preference.ActiveProfile;
			Assert.Equal(7, profile.GetValue<int>("int"));
			Assert.True(profile.GetValue<bool>("bool"));
			Assert.Equal("fr", profile.GetValue<string>("string"));
			Assert.Equal(new List<int> { 1, 2 }, profile.GetValue<List<int>>("ints"));
			Assert.Equal(guid, (Guid)profile.GetValue<List<SerializableGuid>>("guids")[0]);
			ChapterProgressionData chapter = profile.GetValue<List<ChapterProgressionData>>("chapters")[0];
			Assert.True(chapter.IsComplete);
			Assert.Equal(2, chapter.missions[0].Attemps);
			Assert.Equal(5, profile.GetValue<List<SavedChallenge>>("challenges")[0].progress);
			UnlockablePP tryout = profile.GetValue<UnlockablePP>("tryout");
			Assert.Equal(guid, (Guid)tryout.Id);
			Assert.Equal(start, tryout.startTime);
			Assert.Equal(4, profile.GetValue<BoosterInventoryManager.BoostersDictionary>("boosters")[BoostersType.REVIVES]);
			Assert.False(profile.HasKey("missing"));
		}

		/// <summary>A value read from the profile is the one kept there: changing it changes what is saved.</summary>
		[Fact]
		public void ReadValueIsTheSavedObject()
		{
			Preference.Load();
			Preference.ActiveProfile.SetValue("list", new List<string> { "a" });
			Preference.Save();
			Preference.Load();

			Preference.ActiveProfile.GetValue<List<string>>("list").Add("b");
			Preference.Save();
			Preference.Load();

			Assert.Equal(new List<string> { "a", "b" }, Preference.ActiveProfile.GetValue<List<string>>("list"));
		}
	}
}
