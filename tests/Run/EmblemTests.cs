using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Run
{
	/// <summary>
	/// Emblems on the track: the count of missions ended without one, which lets them spawn.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class EmblemTests : System.IDisposable
	{
		private const string Plain = "Run/Plain";
		private readonly BootedGame game;

		public EmblemTests(BootedGame game)
		{
			this.game = game;
		}

		public void Dispose()
		{
			RunDriver.EndRun(game);
		}

		/// <summary>An emblem picked up counts for its hero once, and the mission it was found in ends the run of missions without one.</summary>
		[Fact]
		public void AMissionEndedWithAnEmblemPickedUpStartsTheCountOfMissionsWithoutOneAgain()
		{
			GameManager gm = RunDriver.StartRun(game, Plain);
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
	}
}
