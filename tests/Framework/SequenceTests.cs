/*
 * Checks a Sequence component's rules. CheckIntegrity supplies a default name and one actor owned
 * by the sequence. Length and Time clamp, and TrackCount counts only the tracks of open actors.
 * Setting Activated spawns actor instances and raises Updated once.
 */
using Framework.Logic;
using Framework.Sequence;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rig
{
	public class SequenceTests : EngineTest
	{
		[Fact]
		public void SequenceKeepsItsClampsAndActivationEnablesItsActors()
		{
			var sequence = new GameObject("Intro").AddComponent<Sequence>();
			sequence.CheckIntegrity();
			Assert.Equal("Unnamed Sequence", sequence.Name);
			SequenceActor actor = Assert.Single(sequence.Actors);
			Assert.Same(sequence, actor.Owner);

			// Length has a floor of 0.5, and Time is clamped to [0, Length]: with Length 4, 9
			// becomes 4 and -1 becomes 0.
			sequence.Length = 0.1f;
			Assert.Equal(0.5f, sequence.Length);
			sequence.Length = 4f;
			sequence.Time = 9f;
			Assert.Equal(4f, sequence.Time);
			sequence.Time = -1f;
			Assert.Equal(0f, sequence.Time);

			// The total is 1 plus the tracks of open actors. After one CreateTrack the total is 2,
			// and closing the actor leaves 1.
			sequence.CreateTrack(actor);
			Assert.Equal(2, sequence.TrackCount);
			actor.open = false;
			Assert.Equal(1, sequence.TrackCount);
			// A negative TrackCount on the actor counts as none: reopened, the total is still 1.
			actor.TrackCount = -5;
			actor.open = true;
			Assert.Equal(1, sequence.TrackCount);
			// A track made while the actor is closed adds to its tracks.
			sequence.CreateTrack(actor);
			actor.open = false;
			sequence.CreateTrack(actor);
			actor.open = true;
			Assert.Equal(3, sequence.TrackCount);

			var spawner = sequence.gameObject.AddComponent<SpawnActor>();
			spawner.Template = new GameObject("Extra");
			actor.actor = spawner;
			int updates = 0;
			sequence.Updated += (sender, args) => updates++;
			// Activation creates the actor's instance from the SpawnActor template and raises
			// Updated once; setting true again raises nothing.
			sequence.Activated = true;
			Assert.NotNull(actor.Instance);
			Assert.Equal(1, updates);
			sequence.Activated = true;
			Assert.Equal(1, updates);
		}
	}
}
