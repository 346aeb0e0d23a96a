using System;
using Framework;

namespace IXSARIA
{
	/// <summary>
	/// A tryout as stored in the profile: the unlockable's Id and when the tryout started.
	/// </summary>
	[Serializable]
	public class UnlockablePP
	{
		public SerializableGuid Id;
		public DateTime startTime;
	}
}
