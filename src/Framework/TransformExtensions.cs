using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Puts a transform back to its parent's origin, size or orientation.
	/// </summary>
	public static class TransformExtensions
	{
		public static void ResetLocalPosition(this Transform transform)
		{
			transform.localPosition = Vector3.zero;
		}

		public static void ResetLocalScale(this Transform transform)
		{
			transform.localScale = Vector3.one;
		}

		public static void ResetLocalRotation(this Transform transform)
		{
			transform.localRotation = Quaternion.identity;
		}
	}
}
