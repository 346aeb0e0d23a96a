using UnityEngine;

namespace Framework
{
	public static class ExtensionQuaternion
	{
		/// <summary>
		/// The rotation as a matrix: its columns are the rotated x, y and z axes.
		/// </summary>
		public static Matrix4x4 RotationMatrix(this Quaternion rotation)
		{
			return Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
		}
	}
}
