using UnityEngine;

using DebugView;

using Framework;
using Framework.Core;

namespace Framework.Logic
{
	/// <summary>
	/// Logic switch.
	/// </summary>
	/// <remarks>
	/// This is the root class that actually performs logic. Everything inside should be a logic condition
	/// or action (See <see cref="Framework.Logic.LogicBlock"/>). The actions will play when the condition state is true.
	/// </remarks>
	[AdvancedInspector]
	public class LogicSwitch : MonoBehaviour
	{
		[CreateDerived]	[Inspect] public LogicCondition condition;
		[CreateDerived]	[Inspect] public LogicAction[] onTrue;
		[CreateDerived]	[Inspect] public LogicAction[] onFalse;
		
		private bool result = false;

		private void Start()
		{
			if (condition)
			{
				condition.Init();
				condition.Enable();
			}

			foreach (LogicAction action in onTrue)
			{
				if (action)
					action.Enable();
			}

			foreach (LogicAction action in onFalse)
			{
				if (action)
					action.Enable();
			}
		}

		/// <summary>
		/// Acts on edges only: true actions run when the condition turns true, false actions when
		/// it turns false.
		/// </summary>
		private void Update()
		{
			bool conditionState;
			// No condition counts as true, so true actions run on the first update.
			if (condition)
				conditionState = condition.Play();
			else
				conditionState = true;

			if (conditionState && !result && onTrue.Length > 0)
			{
				foreach (LogicAction action in onTrue)
				{
					if (action)
						action.Play();
				}
			}

			if (!conditionState && result && onFalse.Length > 0)
			{
				foreach (LogicAction action in onFalse)
				{
					if (action)
						action.Play();
				}
			}

			result = conditionState;
		}
	}
}
