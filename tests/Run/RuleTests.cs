using GridBasedRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests.Run
{
	/// <summary>
	/// The rules the run rests on: mission goals per type (J30), the pattern grid, the input queue.
	/// </summary>
	public class RuleTests : EngineTest
	{
		/// <summary>
		/// Distance missions are won at their distance; collect-type missions are won by their
		/// count and run out of distance when it ends first; a boss mission ends with its boss.
		/// </summary>
		[Theory]
		[InlineData("Travel", 360, 0, true, false)]
		[InlineData("Reach", 600, 0, true, false)]
		[InlineData("Travel", 358, 0, false, false)]
		[InlineData("Collect", 100, 5, true, false)]
		[InlineData("Collect", 900, 4, false, true)]
		[InlineData("Defuse", 100, 3, true, false)]
		[InlineData("Hoop", 900, 2, false, true)]
		[InlineData("Target", 100, 3, true, false)]
		[InlineData("Boss", 600, 0, false, false)]
		public void AMissionEndsOnceByItsGoal(string type, float distance, int collected, bool won, bool ranOut)
		{
			// A fresh engine loads the game's mission afresh: not completed.
			Mission mission = Resources.Load<Mission>("Level/Missions/" + type);
			mission.ResetMission();
			int completes = 0;
			int runOuts = 0;
			mission.OnMissionComplete += () => completes++;
			mission.OnDistanceRunOut += () => runOuts++;

			for (int i = 0; i < collected; i++)
				mission.AmountCollected += 1;
			mission.DistanceTraveled += distance / 2;
			mission.DistanceTraveled += distance / 2;
			mission.DistanceTraveled += 1;

			Assert.Equal(won ? 1 : 0, completes);
			Assert.Equal(ranOut ? 1 : 0, runOuts);
			Assert.Equal(won, mission.IsCompleted);
			Assert.Equal(won || ranOut, mission.CurrentAttemptFinished);

			mission.ResetMission();
			Assert.False(mission.CurrentAttemptFinished);
			Assert.Equal(0, mission.AmountCollected);
			Assert.Equal(0f, mission.DistanceTraveled);
		}

		[Fact]
		public void AVolumeFillsItsCellAndTheNextOneAndTheGridIgnoresCellsOutOfIt()
		{
			Pattern pattern = new GameObject("Pattern").AddComponent<Pattern>();
			Obstacle block = new GameObject("Block").AddComponent<Obstacle>();
			block.IsVolume = true;
			pattern.AddGpi(new IntVector3(1, 0, 5), block);

			Assert.True(pattern.isVolumeAtCoord(new IntVector3(1, 0, 5)));
			Assert.True(pattern.isVolumeAtCoord(new IntVector3(1, 0, 6)));
			Assert.False(pattern.isVolumeAtCoord(new IntVector3(1, 0, 7)));
			Assert.False(pattern.isVolumeAtCoord(new IntVector3(0, 0, 5)));
			Assert.Null(pattern.GetGpiAtCoord(new IntVector3(3, 0, 5)));
			Assert.Null(pattern.GetGpiAtCoord(new IntVector3(1, 0, 100)));
		}

		[Fact]
		public void ControllersQueueAtMostTwoMovesMirroredWhenFlipped()
		{
			Runner.Instanciate();
			Runner runner = Runner.Instance;
			RunnerKeyBoardController controller = runner.GetComponent<RunnerKeyBoardController>();

			controller.FlipHorizontal = true;
			controller.DashLeft();
			controller.JumpWithCurve();
			controller.Slide();

			Assert.Equal(new[] { GameInput.Right, GameInput.Up }, runner.InputBuffer.ToArray());

			runner.InputBuffer.Clear();
			controller.CanControl = false;
			controller.UseAbility();
			Assert.Empty(runner.InputBuffer);
		}
	}
}
