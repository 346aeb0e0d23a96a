using System;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
	/// <summary>J34: the challenges a save names, on a save written by a build with another challenge list.</summary>
	public class ChallengeSaveTests : EngineTest
	{
		[Fact]
		public void ACompletedChallengeTheGameNoLongerShipsIsPassedOverOnLoad()
		{
			Chalenge shipped = Resources.Load<Chalenge>("Progress/Challenges/CollectTokens");
			ChallengeManager challenges = new GameObject("Challenges").AddComponent<ChallengeManager>();
			challenges.Challenges = new List<Chalenge> { shipped };
			Preference.Load();
			Preference.ActiveProfile.SetValue("ChallengesComplete", new List<SerializableGuid> { (SerializableGuid)Guid.NewGuid(), shipped.guid });
			Preference.Save();
			Preference.Load();

			challenges.LoadChallenges();

			Assert.True(shipped.IsComplete);
		}
	}
}
