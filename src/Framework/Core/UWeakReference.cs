using System;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A reference to an asset that is only loaded when first asked for: either the asset itself,
	/// or its path under Resources, loaded by Object on first use and kept.
	/// </summary>
	[Serializable]
	public class UWeakReference<T> where T : UnityEngine.Object
	{
		[SerializeField]
		private T asset;
		[SerializeField]
		private string path = string.Empty;

		public T Object
		{
			get
			{
				if (asset == null && !string.IsNullOrEmpty(path))
					asset = Resources.Load<T>(path);
				return asset;
			}
		}
	}
}
