using System;
using UnityEngine;


namespace Framework.Localization
{
	/// <summary>
	/// Empty serializable holder for extra translation context.
	/// </summary>
	[System.Serializable]
	public sealed class LocalizationMetadata
	{	
		/// <summary>
		/// Initializes a new instance of the <see cref="Framework.Localization.LocalizationMetadata"/> class.
		/// </summary>
		public LocalizationMetadata()
		{

		}

	}
}
