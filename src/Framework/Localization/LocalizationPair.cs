using UnityEngine;

using System;

namespace Framework.Localization
{
	/// <summary>
	/// Localization pair. This is the translation unit that associates an asset with a text translation. The metadata fields
	/// can contain extra context information about the text that an implementor or developer can use to facilitate the
	/// translation process.
	/// </summary>
	[Serializable]
	public sealed class LocalizationPair
	{
		/// <summary>
		/// A pair holds text or a texture, depending on which constructor made it; the other stays
		/// empty or null.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private string text = string.Empty;

		[HideInInspector]
		[SerializeField]
		private Texture2D texture;

		[HideInInspector]
		[SerializeField]
		private LocalizationMetadata metadata;

		/// <summary>
		/// Text pair; the texture stays null.
		/// </summary>
		public LocalizationPair(string text, LocalizationMetadata metadata)
		{
			this.text = text;
			this.metadata = metadata;
		}

		/// <summary>
		/// Texture pair; the text stays empty.
		/// </summary>
		public LocalizationPair(Texture2D texture, LocalizationMetadata metadata)
		{
			this.texture = texture;
			this.metadata = metadata;
		}

		/// <summary>
		/// Gets the text associated with this translation pair.
		/// </summary>
		/// <value>The text.</value>
		[Inspect]
		public string Text
		{
			get { return text; }
		}

		/// <summary>
		/// Gets the texture associated with this translation pair.
		/// </summary>
		/// <value>The texture.</value>
		public Texture2D Texture
		{
			get { return texture; }
		}

		/// <summary>
		/// Gets the metadata.
		/// </summary>
		/// <value>The metadata.</value>
		public LocalizationMetadata Metadata
		{
			get { return metadata; }
		}

		/// <summary>
		/// Sets the text.
		/// </summary>
		/// <param name="text">Text.</param>
		public void SetText(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Sets the texture.
		/// </summary>
		/// <param name="texture">Texture.</param>
		public void SetTexture(Texture2D texture)
		{
			this.texture = texture;
		}

		/// <summary>
		/// Outputs the text.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			return text;
		}
	}
}
