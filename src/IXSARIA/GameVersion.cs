/*
 * Wraps a version string that converts implicitly back to string; a default instance holds null.
 */
using UnityEngine;

namespace IXSARIA
{
	public struct GameVersion
	{
		private readonly string version;

		public GameVersion(string version)
		{
			this.version = version;
		}
		public static implicit operator string(GameVersion obj)
		{
			return obj.version;
		}
	}
}
