using UnityEngine;
using Xunit;

namespace Game.Tests.SmallParts
{
	/// <summary>J49: the animator state helpers, called as the Animator calls its state behaviours.</summary>
	public class CinematicHelperTests : EngineTest
	{
		/// <summary>Stands for the Animator, which calls OnStateUpdate of the state's behaviours every frame.</summary>
		private class StateUpdater : MonoBehaviour
		{
			public StateMachineBehaviour behaviour;

			private void Update()
			{
				behaviour.OnStateUpdate(GetComponent<Animator>(), default(AnimatorStateInfo), 0);
			}
		}

		[Fact]
		public void SkipCinematic_FiresTheSkipTriggerOnATap()
		{
			GameObject cinematic = new GameObject("Cinematic");
			Animator animator = cinematic.AddComponent<Animator>();
			cinematic.AddComponent<StateUpdater>().behaviour = ScriptableObject.CreateInstance<SkipCinematic>();
			Frames(2);
			Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Skip"));
			EngineLoop.MouseDown(0);
			Frames(1);
			Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Skip"));
		}

		[Fact]
		public void DestroyOnComplete_DestroysTheAnimatorObjectOnExit_AndChapterCinematicEnded_ItsParentOnEnter()
		{
			GameObject done = new GameObject("Done");
			GameObject root = new GameObject("CinematicRoot");
			GameObject cinematic = new GameObject("Cinematic");
			cinematic.transform.parent = root.transform;

			ScriptableObject.CreateInstance<DestroyOnComplete>().OnStateExit(done.AddComponent<Animator>(), default(AnimatorStateInfo), 0);
			ScriptableObject.CreateInstance<ChapterCinematicEnded>().OnStateEnter(cinematic.AddComponent<Animator>(), default(AnimatorStateInfo), 0);
			Frames(1);
			Assert.True(done == null);
			Assert.True(root == null);
			Assert.True(cinematic == null);
		}
	}
}
