namespace Framework
{
	/// <summary>
	/// Keeps the ambience (light, fog, boss setup) in force; the default is the scene's own,
	/// with no ambience applied.
	/// </summary>
	public static class AmbienceManager
	{
		public static Ambience Current { get; private set; }

		public static void SetAmbience(Ambience ambience)
		{
			Current = ambience;
		}

		public static void SetDefaultAmbience()
		{
			Current = null;
		}
	}
}
