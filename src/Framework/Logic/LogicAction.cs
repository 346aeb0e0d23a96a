using Framework.Core;
using DebugView;
using UnityEngine;

namespace Framework.Logic
{
	/// <summary>
	/// Logic action. Executes any kind of function. See <see cref="Framework.Logic.LogicBlock.Play()"/>
	/// </summary>
	/// <seealso cref="Framework.Logic.LogicCondition"/>
	/// <seealso cref="Framework.Logic.LogicSwitch"/>
	public abstract class LogicAction : LogicBlock
	{ }
}
