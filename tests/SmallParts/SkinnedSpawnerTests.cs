using UnityEngine;
using Xunit;

namespace Game.Tests.SmallParts
{
	/// <summary>
	/// The skinned spawner, which no game asset holds: it puts one of its skins in its place, beside it under its
	/// parent, and goes.
	/// </summary>
	public class SkinnedSpawnerTests : EngineTest
	{
		[Fact]
		public void ASpawnerLeftAtItsDefaultChanceSpawnsItsSkin()
		{
			GameObject parent = new GameObject("Decor parent");
			GameObject spawner = Object.Instantiate(Resources.Load<GameObject>("SmallParts/DecorSpawner"), new Vector3(2f, 0f, 30f), Quaternion.identity);
			spawner.transform.parent = parent.transform;

			Frames(2);

			Assert.True(spawner == null);
			Assert.Equal(1, parent.transform.childCount);
			Assert.Equal("Decor", parent.transform.GetChild(0).name);
		}
	}
}
