using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Progress
{
	/// <summary>The free tryout's pick among what is still locked.</summary>
	public class UnlockableTests : EngineTest
	{
		/// <summary>A hero whose first costume needs an emblem is locked, so no ability of his is offered; his costume is, every time.</summary>
		[Fact]
		public void WithNoAbilityLeftToUnlock_TheRandomLockedUnlockableIsALockedCostume()
		{
			Object.Instantiate(Resources.Load<GameObject>("Run/LockedHeroData"));
			Costume costume = Resources.Load<Costume>("Run/LockedHeroCostume");

			for (int i = 0; i < 10; i++)
				Assert.Same(costume, DataManager.Instance.GetARandomLockediUnlockable());
		}
	}
}
