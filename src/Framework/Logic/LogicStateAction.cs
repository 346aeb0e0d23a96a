using UnityEngine;

using Framework.Core;
using DebugView;

namespace Framework.Logic
{
	/// <summary>
	/// Logic state action. Executes any kind of function on a root object.
	/// </summary>
	/// <seealso cref="Framework.Logic.LogicCondition"/>
	/// <seealso cref="Framework.Logic.LogicSwitch"/>
	public abstract class LogicStateAction : ScriptableComponent
	{
		/// <summary>
		/// Runs once on the given root object.
		/// </summary>
		public abstract void Play(GameObject root);
	}
}
