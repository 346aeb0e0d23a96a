using System;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A texture loaded on first use; it converts to the texture wherever one is expected.
	/// </summary>
	[Serializable]
	public class TextureReference : UWeakReference<Texture2D>
	{
		public static implicit operator Texture2D(TextureReference reference)
		{
			return reference != null ? reference.Object : null;
		}
	}
}
