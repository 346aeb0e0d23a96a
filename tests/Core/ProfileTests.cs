/*
 * Checks that the profile save file round-trips. A value a manager sets and saves must reappear
 * after EngineLoop.Reset and a second boot of the Core/Profile prefab, and typed values written
 * with SetValue must read back equal after Save and Load.
 */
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
		/// <summary>
		/// Two frames per boot; the first test expects exactly one OnProfileLoaded per call.
		/// </summary>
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
			// Subscribed before the first boot so that boot's load is counted. The handler is
			// removed in finally because Preference is static and would keep it after the test.
			GenericEventHandler counted = () => loads++;
			Preference.OnProfileLoaded += counted;
			try
			{
				Boot();
				Assert.Equal(1, loads);
				Manager<BoosterInventoryManager>.Instance.AddBooster(BoostersType.SHIELD, 3);
				// Saved before the reset, so the second boot can only see the three shields
				// through the file.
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

		/// <summary>The profile's structured values (guids, nested progression, a tryout's start time) survive the file.</summary>
		[Fact]
		public void StructuredValuesRoundTripThroughTheSaveFile()
		{
			Guid guid = Guid.NewGuid();
			// A fixed time keeps the comparison exact. DateTime equality compares ticks only, so a
			// Kind change in the file would not fail it.
			DateTime start = new DateTime(2017, 3, 2, 10, 30, 0);
			Preference.Load();
			Profile profile = Preference.ActiveProfile;
			// The list is filled from a Guid and read back with a (Guid) cast, which relies on
			// SerializableGuid converting both ways.
			profile.SetValue("guids", new List<SerializableGuid> { guid });
			profile.SetValue("chapters", new List<ChapterProgressionData> { new ChapterProgressionData { ID = "c1", IsComplete = true,
				missions = new List<MissionProgressionData> { new MissionProgressionData { ID = "m1", Attemps = 2 } } } });
			profile.SetValue("tryout", new UnlockablePP { Id = guid, startTime = start });
			Preference.Save();

			// The profile is fetched again because the test reads values from the reloaded
			// ActiveProfile, not the instance it wrote to.
			Preference.Load();
			profile = Preference.ActiveProfile;
			Assert.Equal(guid, (Guid)profile.GetValue<List<SerializableGuid>>("guids")[0]);
			ChapterProgressionData chapter = profile.GetValue<List<ChapterProgressionData>>("chapters")[0];
			Assert.True(chapter.IsComplete);
			Assert.Equal(2, chapter.missions[0].Attemps);
			UnlockablePP tryout = profile.GetValue<UnlockablePP>("tryout");
			Assert.Equal(guid, (Guid)tryout.Id);
			Assert.Equal(start, tryout.startTime);
		}
	}
}
