using System;

namespace Framework.Localization
{
	public static class EnumTryParse
	{
		/// <summary>
		/// Parses an enum value by name; false, and the default value, when the text names none.
		/// </summary>
		public static bool CanEnumTryParse<T>(string value, bool ignoreCase, out T result) where T : struct
		{
			return Enum.TryParse(value, ignoreCase, out result);
		}
	}
}
