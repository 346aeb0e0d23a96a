using Framework;
using Framework.Core;
using Framework.FX;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
	public class DeviceAndFxTests : EngineTest
	{
		/// <summary>J10: an FX definition of the FXManager spawns its effect on the target, following it, for its duration.</summary>
		[Fact]
		public void FxManagerEffectsFollowTheirTargetForTheirDuration()
		{
			GameObject manager = new GameObject("fx");
			FXManager fx = manager.AddComponent<FXManager>();
			fx.playerHitFX = Resources.Load<FXDefinition>("FX/Hit");
			fx.DestroyGPI = Resources.Load<FXDefinition>("FX/DestroyGPI");
			GameObject runner = new GameObject("runner");
			runner.transform.position = new Vector3(1, 2, 3);

			GameObject hit = Manager<FXManager>.Instance.playerHitFX.Spawn(runner);
			GameObject destroyed = Manager<FXManager>.Instance.DestroyGPI.Spawn(runner, 4f);
			Frames(1);
			runner.transform.position = new Vector3(5, 2, 3);

			Assert.Equal(runner.transform, hit.transform.parent);
			Assert.Equal(new Vector3(5, 2, 3), hit.transform.position);
			Frames(40);
			Assert.True(hit == null);
			Assert.False(destroyed == null);
			Frames(90);
			Assert.True(destroyed == null);
		}

		/// <summary>J10: the quality category is the one of the first listed device at or above the detected one (an Android class here).</summary>
		[Fact]
		public void QualityCategoryFollowsTheDeviceTable()
		{
			GameObject quality = Object.Instantiate(Resources.Load<GameObject>("Core/Quality"));

			Assert.Equal(QualityManager.Category.Fast, quality.GetComponent<QualityManager>().CurrentCategory);
		}
	}
}
