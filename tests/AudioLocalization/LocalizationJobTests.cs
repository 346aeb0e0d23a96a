/*
 * Runs inside the game that is booted once for the whole test collection. It checks that the boot
 * chose English, then that loading French changes the chapter texts, an instantiated label's Text,
 * a mission asset's name and the saved LOCALE value.
 */
using Framework.Core;
using Framework.Localization;
using IXSARIA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.AudioLocalization
{
	[Collection(BootedGame.Name)]
	public class LocalizationJobTests
	{
		private readonly BootedGame game;

		public LocalizationJobTests(BootedGame game)
		{
			this.game = game;
		}

		/// <summary>J5: the boot loads the device language; loading another one changes the texts (the mission cards' too) and is saved.</summary>
		[Fact]
		public void BootLoadsTheDeviceLanguage_AndLoadingAnotherChangesTheTexts()
		{
			GameObject label = Object.Instantiate(Resources.Load<GameObject>("AudioLocalization/LocalizedLabel"));
			try
			{
				game.Frames(1);
				Assert.Equal("en", LocalizationManager.Language);
				Assert.Equal("Chapter 2", TextManager.Instance.GetChapterText(2));
				Assert.Equal("Mission 5", TextManager.Instance.GetMissionText(5));
				Assert.Equal("Confirm", label.GetComponent<Text>().text);

				// No frame runs between this call and the asserts, so every text below must
				// already be updated by Load itself.
				LocalizationManager.Load("fr");

				Assert.Equal("Chapitre 2", TextManager.Instance.GetChapterText(2));
				Assert.Equal("Confirmer", label.GetComponent<Text>().text);
				Assert.Equal("Course", Resources.Load<GridBasedRunner.Mission>("Level/Missions/Travel").Name);
				Assert.Equal("fr", Preference.ActiveProfile.GetValue<string>("LOCALE"));
			}
			finally
			{
				// Restores English and removes the label even when an assert fails, so later tests
				// sharing the booted game start from the boot state.
				LocalizationManager.Load("en");
				Object.Destroy(label);
			}
		}
	}
}
