using UnityEngine;

namespace Framework
{
	public static class ExtensionMatrix4x4
	{
		/// <summary>
		/// The translation: the fourth column.
		/// </summary>
		public static Vector3 TranslationPart(this Matrix4x4 matrix)
		{
			return matrix.GetColumn(3);
		}

		/// <summary>
		/// The transformed x axis: the first column.
		/// </summary>
		public static Vector3 X_Part(this Matrix4x4 matrix)
		{
			return matrix.GetColumn(0);
		}
	}
}
