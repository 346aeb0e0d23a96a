using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// The ScriptableObject counterpart of ComponentMonoBehaviour: a piece of data owned by
	/// another object rather than an asset of its own.
	/// </summary>
	public abstract class ScriptableComponent : ScriptableObject
	{
	}
}
