using UnityEngine;
using Xunit;

namespace Game.Tests.SmallParts
{
	/// <summary>
	/// J49: an animator state helper that no game asset holds, run by the Animator through a state of a
	/// controller. The cinematic's helpers run on the game's own cinematic (PartsOnAssetsTests).
	/// </summary>
	public class CinematicHelperTests : EngineTest
	{
		[Fact]
		public void DestroyOnComplete_DestroysTheAnimatorObjectWhenItsStateIsLeft()
		{
			GameObject oneShot = Object.Instantiate(Resources.Load<GameObject>("SmallParts/OneShot"));
			Frames(20);
			Assert.True(oneShot != null);
			Frames(20);
			Assert.True(oneShot == null);
		}
	}
}
