using Framework.Logic;
using Framework.Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rig
{
	public class StageTests : EngineTest
	{
		private Stage stage;
		private StageTrack track;

		/// <summary>A new stage as the editor makes one (from a stage asset whose settings the inspector set, when given).</summary>
		private void Build(string asset = null)
		{
			stage = asset == null ? new GameObject("Cutscene").AddComponent<Stage>() : Object.Instantiate(Resources.Load<GameObject>(asset)).GetComponent<Stage>();
			stage.CheckIntegrity();
			track = stage.Actors[0].tracks[0];
		}

		private ActionClip ClipOf(string name)
		{
			return stage.transform.Find(name).GetComponent<ActionClip>();
		}

		private ActionClip Clip<T>(float position) where T : LogicAction
		{
			return (ActionClip)stage.CreateClip(typeof(T), track, position);
		}

		/// <summary>The stage asset (Framework/MoverStage): a spawned actor's track moves it 6 m in 2 s, then unspawns it.</summary>
		[Fact]
		public void ActorSpawnsMovesAlongItsTrackAndIsUnspawnedWhenTheNextClipRuns()
		{
			Build("Framework/MoverStage");
			// The spawn template is no serialized field: the game gives it in code.
			var actor = (SpawnActor)stage.Actors[0].actor;
			actor.Template = new GameObject("Crate");
			ActionClip move = ClipOf("Move");
			ActionClip unspawn = ClipOf("Unspawn");
			bool resolved = false;
			stage.OnResolve += sender => resolved = true;

			stage.Play();
			GameObject instance = actor.Instance;
			Assert.NotNull(instance);
			Assert.Equal(SceneState.Play, stage.State);

			EngineLoop.Frame(0.3f);
			Assert.Equal(StageClip.ClipState.Started, move.State);
			Assert.Equal(0f, instance.transform.position.z);
			Frames(6, 0.3f);
			Assert.Equal(5.4f, instance.transform.position.z, 4);
			// The seventh step passes the 2 s motion: only its share before 2 s is applied.
			EngineLoop.Frame(0.3f);
			Assert.Equal(6f, instance.transform.position.z, 4);
			Assert.Equal(StageClip.ClipState.Resolved, move.State);
			Assert.Equal(StageClip.ClipState.Started, unspawn.State);

			EngineLoop.Frame(0.3f);
			Assert.True(instance == null);
			Assert.Equal(SceneState.Resolved, stage.State);
			Assert.True(resolved);
			// Resolving stops the stage, which resets its clips.
			Assert.Equal(StageClip.ClipState.Disable, move.State);
		}

		[Fact]
		public void PauseHoldsTheClipsAndAJumpStartsTheCheckpointDirectly()
		{
			Build();
			ActionClip first = Clip<EmptyAction>(0);
			first.delay = 1f;
			ActionClip second = Clip<EmptyAction>(StageClip.DEFAULT_SIZE);
			second.length = 1f;

			stage.Play();
			EngineLoop.Frame(0.5f);
			stage.Pause();
			Frames(10, 0.5f);
			Assert.Equal(StageClip.ClipState.Started, first.State);
			stage.Play();
			EngineLoop.Frame(0.5f);
			Assert.Equal(StageClip.ClipState.Started, first.State);
			EngineLoop.Frame(0.5f);
			Assert.Equal(StageClip.ClipState.Resolved, first.State);

			stage.JumpToCheckpoint(second.startCheckpoint);
			Assert.Equal(StageClip.ClipState.Disable, first.State);
			Assert.Equal(StageClip.ClipState.Started, second.State);
			Frames(2, 0.5f);
			Assert.Equal(StageClip.ClipState.Played, second.State);
			Assert.Equal(SceneState.Play, stage.State);

			stage.Stop();
			Assert.Equal(SceneState.Stop, stage.State);
			Assert.Equal(StageClip.ClipState.Disable, second.State);
		}

		/// <summary>J12: an auto-playing stage draws its GUI button condition in OnGUI; a press on the button resolves the clip.</summary>
		[Fact]
		public void GUIButtonClipWaitsForItsButtonToBePressed()
		{
			Build("Framework/AutoPlayStage");
			ConditionClip wait = (ConditionClip)stage.CreateClip(typeof(GUIButtonCondition), track, 0);
			((GUIButtonCondition)wait.condition).message.temporary = "Go";
			Frames(3);
			Assert.Equal(StageClip.ClipState.Playing, wait.State);

			Assert.True(EngineLoop.ClickGUI("Go *"));
			Frames(2);
			Assert.Equal(SceneState.Resolved, stage.State);
		}

		[Fact]
		public void ClipsSnapToNearCheckpointsAndMayNotOverlapOnATrack()
		{
			Build();
			ActionClip first = Clip<EmptyAction>(0);

			Assert.Null(stage.CreateClip(typeof(EmptyAction), track, 40));
			// A clip on the very span of another overlaps it too.
			Assert.Null(stage.CreateClip(typeof(EmptyAction), track, 0));
			Assert.Single(track.clips);

			// 80 is within the snap distance (14) of the first clip's end, so the clips share it.
			ActionClip second = Clip<EmptyAction>(80);
			Assert.Same(first.endCheckpoint, second.startCheckpoint);
			Assert.Equal(150f, second.endCheckpoint.position);
			Assert.Equal(3, stage.Checkpoints.Length);
			Assert.Same(stage.Origin, stage.CreateCheckpoint(10));

			stage.scale = 2f;
			Assert.Equal(7f, stage.Snap);
			Assert.NotSame(stage.Origin, stage.CreateCheckpoint(10));
			Assert.Null(stage.CreateClip(typeof(MonoBehaviour), track, 300));
			// The generic form takes the clip's action type.
			Assert.IsType<ActionClip>(stage.CreateClip<EmptyAction>(track, 300));
		}
	}
}
