using System.Reflection;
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

		private void Build()
		{
			stage = new GameObject("Cutscene").AddComponent<Stage>();
			stage.CheckIntegrity();
			track = stage.Actors[0].tracks[0];
		}

		/// <summary>
		/// Sets a serialized field as the inspector does.
		/// </summary>
		private static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		private ActionClip Clip<T>(float position) where T : LogicAction
		{
			return (ActionClip)stage.CreateClip(typeof(T), track, position);
		}

		[Fact]
		public void ActorSpawnsMovesAlongItsTrackAndIsUnspawnedWhenTheNextClipRuns()
		{
			Build();
			var template = new GameObject("Crate");
			var actor = stage.gameObject.AddComponent<SpawnActor>();
			actor.Template = template;
			stage.Actors[0].actor = actor;
			ActionClip move = Clip<MoverAction>(0);
			Set(move.action, "target", new LogicReference { type = ReferenceType.Actor, actor = actor });
			Set(move.action, "translation", new Vector3(0, 0, 6));
			Set(move.action, "motionTime", 2f);
			move.delay = 0.3f;
			ActionClip unspawn = Clip<UnspawnAction>(StageClip.DEFAULT_SIZE);
			unspawn.delay = 0.3f;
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
			Build();
			Set(stage, "autoPlay", true);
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
		}
	}
}
