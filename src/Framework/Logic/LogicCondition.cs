using UnityEngine;
using DebugView;
using Framework;
using Framework.Core;

namespace Framework.Logic
{
	/// <summary>
	/// Logic condition. Returns a value depending of its state every update.
	/// Classically, this will be a comparison, i.e. if A and B are the same.
	/// </summary>
	/// <seealso cref="Framework.Logic.LogicAction"/>
	public abstract class LogicCondition : LogicBlock
	{ }
}
