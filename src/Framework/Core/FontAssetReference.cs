using System;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A font loaded on first use.
	/// </summary>
	[Serializable]
	public class FontAssetReference : UWeakReference<Font>
	{
	}
}
