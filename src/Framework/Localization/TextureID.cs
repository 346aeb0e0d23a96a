using System;
using UnityEngine;

namespace Framework.Localization
{
	/// <summary>
	/// A localized texture: the texture of the pair in the current language.
	/// </summary>
	[Serializable]
	public sealed class TextureID : LocID
	{
		public static explicit operator Texture2D(TextureID id)
		{
			return LocalizationManager.GetTexture(id.bundleID, id.id);
		}
	}
}
