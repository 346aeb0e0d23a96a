using Framework;
using Framework.Core;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// Something the player unlocks (a costume or a skill), and can try for free for a while.
	/// </summary>
	public interface iUnlockable
	{
		bool isTemporarlyUnlocked { get; }
		bool IsLocked { get; }
		Texture2D GetIcon { get; }
		string GetTitle { get; }
		string GetDescription { get; }
		SerializableGuid Id { get; }
		void EquipFreeTryout();
	}
}
