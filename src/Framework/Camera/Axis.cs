using System;

namespace Framework.Camera
{
	/// <summary>
	/// World axes as flags, so that several can be picked at once.
	/// </summary>
	[Flags]
	public enum Axis
	{
		X = 1,
		Y = 2,
		Z = 4
	}
}
