using UnityEngine;

using DebugView;

namespace Framework.Logic
{
	/// <summary>
	/// Logic timed action.
	/// </summary>
	public abstract class LogicTimedAction : LogicAction
	{
		[SerializeField]
		protected float actionLength = 1;

		/// <summary>
		/// Gets or sets the length of the action.
		/// </summary>
		/// <value>The length of the action.</value>
		[Inspect]
		public float ActionLength
		{
			get { return actionLength; }
			// Negative lengths become zero.
			set { actionLength = Mathf.Clamp(value, 0, float.MaxValue); }
		}
	}
}
